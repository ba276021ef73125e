/*
 * Exercises the program's WinForms helpers and controls: grid column sizing and selection, a
 * directory listing read from a zip archive, the drive list, an eBay address and custom painting.
 * xUnit makes a new instance for each test, so each test gets its own temp folder from the
 * constructor, and Dispose deletes it afterwards. MakeZip writes small files into that folder and
 * copies them into an archive that the directory test reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace SyvoTo.Tests
{
    public class UiTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name keeps each instance's folder apart from every other run's.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syvoto-ui-" + Guid.NewGuid().ToString("N"));

        public UiTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The recursive delete also removes the zip and the text files written by the tests.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Builds list.zip with b.txt, a.jpg and c.txt at the root and d.txt in a folder named sub,
        /// then returns its path.
        /// </summary>
        private string MakeZip()
        {
            string zipPath = Path.Combine(dir, "list.zip");
            Xceed.FileSystem.DiskFile zipFile = new Xceed.FileSystem.DiskFile(zipPath);
            foreach (string name in new[] { "b.txt", "a.jpg", "c.txt", "d.txt" })
            {
                // Each file's size comes from its first letter, so every size differs and size
                // sorting has an order to follow: 'c' - 'a' + 1 = 3, so c.txt holds "xxx".
                File.WriteAllText(Path.Combine(dir, name), new string('x', name[0] - 'a' + 1));
                // Only d.txt goes through a ZippedFolder, which puts it under sub inside the
                // archive; the other files go to the archive root.
                Xceed.FileSystem.AbstractFolder target = name == "d.txt" ? (Xceed.FileSystem.AbstractFolder)new Xceed.Zip.ZippedFolder(zipFile, "sub") : new Xceed.Zip.ZipArchive(zipFile);
                new Xceed.FileSystem.DiskFile(Path.Combine(dir, name)).CopyTo(target, true);
            }
            return zipPath;
        }

        // Job 10: the grid helper sizes columns and reads the selection
        [Fact]
        public void GridSupSizesAndSelects()
        {
            using (Form form = new Form())
            {
                // With AllowUserToAddRows off there is no blank new-row line, so the five rows
                // added below are indices 0 to 4.
                DBDataGrid grid = new DBDataGrid { Dock = DockStyle.Fill, AllowUserToAddRows = false };
                form.Controls.Add(grid);
                form.Show();
                GridSup gs = new GridSup(ref grid);
                // Each entry is a header, a tab and a sample value, with one alignment letter per
                // column. The longer Name sample should give the wider column, and R should
                // right-align Qty.
                gs.SetGridColumns(new List<string> { "Name\tA long sample name", "Qty\t9" }, "LR", 0, form.Font);
                Assert.Equal(2, grid.ColumnCount);
                Assert.True(grid.Columns[0].Width > grid.Columns[1].Width);
                Assert.Equal(DataGridViewContentAlignment.MiddleRight, grid.Columns[1].DefaultCellStyle.Alignment);
                for (int i = 0; i < 5; i++) grid.Rows.Add("n" + i, i);
                gs.UnselectGrid();
                // Cells are selected with row 3 first, yet the expected list is {1, 3}, so the
                // rows come back in ascending order and not in the order they were selected.
                grid.Rows[3].Cells[1].Selected = true;
                grid.Rows[1].Cells[0].Selected = true;
                List<int> rows = new List<int>();
                gs.GetSelectedRowsByCell(rows);
                Assert.Equal(new List<int> { 1, 3 }, rows);
                // an icon taller than the text: a second call keeps the rows and what they hold
                gs.SetGridHeight(0, 40, form.Font);
                // The value set between the two height calls shows whether the second call rebuilt
                // the rows.
                grid.Rows[0].Cells[0].Value = "kept";
                gs.SetGridHeight(0, 40, form.Font);
                Assert.Equal("kept", grid.Rows[0].Cells[0].Value);
                // entries beyond the alignment letters are not columns
                gs.SetGridColumns(new List<string> { "Name\tA long sample name", "Qty\t9", "Extra\tx" }, "LR", 0, form.Font);
                Assert.Equal(2, grid.ColumnCount);
                gs.SetHeaderHeight(false, form.Font);
                Assert.True(grid.ColumnHeadersHeight > 0);
            }
        }

        // Job 11: a zip folder listed with a file filter and sorted, found by pattern, and a CRC.
        // The disk listing asks WinAPI.FindFirstFile for the hidden pattern 962, so it gives no entries.
        [Fact]
        public void DirHelperListsZipFiltersAndSorts()
        {
            string zipPath = MakeZip();
            DirHelper dh = new DirHelper();
            dh.FileFilter = "*.txt";
            // An empty path reads the archive root; on failure ErrorMessage becomes the assert
            // message.
            Assert.True(dh.LoadDirectory(string.Empty, new Xceed.Zip.ZipArchive(new Xceed.FileSystem.DiskFile(zipPath)), new Xceed.FileSystem.DiskFile(zipPath)), dh.ErrorMessage);
            // The *.txt filter drops a.jpg, and d.txt sits inside sub, so the root lists one
            // folder and two files.
            Assert.Equal(1, dh.TotalFolders);
            Assert.Equal(2, dh.TotalFiles);
            // Folders come before files, so sub has index 0.
            Assert.Equal(new[] { "sub", "b.txt", "c.txt" }, Enumerable.Range(0, dh.TotalEntries).Select(dh.GetName).ToArray());
            // Descending size puts c.txt (3 bytes) ahead of b.txt (2 bytes), which moves b.txt to
            // index 2.
            dh.Sort(DirHelper.SortMethod.DecSize);
            Assert.Equal("c.txt", dh.GetName(1));
            Assert.Equal(2, dh.FindFirst(Constants.FindMethod.Files, "b*.txt"));
            Assert.Equal(2, dh.FindFirst(Constants.FindMethod.Files, "b*"));
            // b.txt is the only file that matches, so there is no further hit.
            Assert.Equal(-1, dh.FindNext());

            // "123456789" is the standard CRC-32 check input, and its CRC-32 is 0xCBF43926.
            File.WriteAllText(Path.Combine(dir, "crc.txt"), "123456789");
            uint crc;
            Assert.True(dh.CalcCRC(Path.Combine(dir, "crc.txt"), out crc));
            Assert.Equal(0xCBF43926u, crc);
        }

        // Job 11: the drive list
        [Fact]
        public void DriveDetailsListsDrives()
        {
            DriveDetails dd = new DriveDetails();
            Assert.True(dd.Refresh(), dd.ErrorMessage);
            Assert.True(dd.TotalDrives > 0);
            DriveDetails.DriveData drive = new DriveDetails.DriveData();
            // Fills drive for index 0 by ref; its first letter should match the first character of
            // the letters string.
            dd.GetDriveID(0, ref drive);
            Assert.Equal(dd.GetDriveLetters().Substring(0, 1), drive.Letter.Substring(0, 1));
        }

        // Job 12: the eBay address of a stamp with no category is its plain number
        [Fact]
        public void EBaySWLibBuildsUrls()
        {
            EBaySWLib lib = new EBaySWLib("US", "", "", "United States", "1234");
            Assert.Equal("1234", lib.GetURL(EBaySWLib.SearchType.eBay));
        }

        // Job 13: the controls paint on a form and answer their events
        [Fact]
        public void ControlsPaintAndAnswer()
        {
            // The client area is large enough to hold all six controls at the bounds given below.
            using (Form form = new Form { ClientSize = new Size(320, 200) })
            {
                BevelFrame frame = new BevelFrame { Bounds = new Rectangle(5, 5, 100, 60), BevelSize = 3 };
                SpeedButton button = new SpeedButton { Bounds = new Rectangle(110, 5, 60, 25), Caption = "Go" };
                Swatch swatch = new Swatch { Location = new Point(180, 5), BackColor = Color.Red, BorderWidth = 2 };
                DBListBox list = new DBListBox { Bounds = new Rectangle(5, 70, 100, 60) };
                DBPicBox pic = new DBPicBox { Bounds = new Rectangle(110, 70, 60, 60), BackColor = Color.Blue };
                DBDataGrid grid = new DBDataGrid { Bounds = new Rectangle(180, 70, 130, 120) };
                list.Items.Add("one");
                form.Controls.AddRange(new Control[] { frame, button, swatch, list, pic, grid });
                form.Show();
                // Runs pending messages so the controls are created and laid out before they are
                // drawn to bitmaps.
                Application.DoEvents();
                using (Bitmap bmp = new Bitmap(swatch.Width, swatch.Height))
                {
                    swatch.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                    // Pixel (10,10) is inside the 2-pixel border, so it shows the red fill, while
                    // (10,0) on the top edge shows the border in ForeColor.
                    Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(10, 10).ToArgb());
                    Assert.Equal(swatch.ForeColor.ToArgb(), bmp.GetPixel(10, 0).ToArgb());
                }
                // a button held down paints sunken: its top edge in the shadow colour
                foreach (bool down in new[] { false, true })
                    using (Bitmap bmp = new Bitmap(button.Width, button.Height))
                    {
                        button.Down = down;
                        button.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                        // Pixel (30,0) is the middle of the 60-pixel-wide button's top edge.
                        Assert.Equal(Color.FromKnownColor(down ? KnownColor.ButtonShadow : KnownColor.ButtonHighlight).ToArgb(), bmp.GetPixel(30, 0).ToArgb());
                    }
            }
        }
    }
}
