/*
 * Wraps one DBDataGrid to save and restore its scroll position, and to read the selection as
 * sorted, distinct row or column indexes. It also changes the selection in bulk and sizes columns
 * and rows from measured text. Measuring needs InitMeasure to create a Graphics for the grid
 * before StringWidth, StringHeight or StringSize are called, and FreeMeasure to dispose it
 * afterwards. SetGridColumns, SetHeaderHeight and SetGridHeight make that pairing themselves.
 * SaveTopLeftCell stores the corner cell in fields that RecallTopLeftCell later clamps to the
 * grid's current size.
 */
using SyvoTo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoTo
{
    public class GridSup
    {
        private DBDataGrid grid;
        /// <summary>
        /// g, tff and size are valid only between InitMeasure and FreeMeasure.
        /// </summary>
        private Graphics g;
        private TextFormatFlags tff;
        private Size size;
        /// <summary>
        /// Row and column of the first displayed cell as recorded by SaveTopLeftCell; both are zero
        /// until it is called.
        /// </summary>
        private int topLeftRow;
        private int topFirstCol;

        public GridSup(ref DBDataGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Records the cell at the grid's top left so RecallTopLeftCell can scroll back to it after
        /// the grid's rows change.
        /// </summary>
        public void SaveTopLeftCell()
        {
            DataGridViewCell fc = this.grid.FirstDisplayedCell;
            this.topLeftRow = fc.RowIndex;
            this.topFirstCol = fc.ColumnIndex;
        }

        /// <summary>
        /// Clamps the saved indexes to the last row and column if the grid has shrunk; for example,
        /// saved row 40 with 25 rows becomes row 24. The clamped value overwrites the saved field.
        /// Nothing happens on a grid with no rows or columns.
        /// </summary>
        public void RecallTopLeftCell()
        {
            if (this.topFirstCol >= 0 && this.topLeftRow >= 0 && this.grid.RowCount != 0 && this.grid.ColumnCount != 0)
            {
                if (this.topLeftRow >= this.grid.RowCount)
                {
                    this.topLeftRow = this.grid.RowCount - 1;
                }
                if (this.topFirstCol >= this.grid.ColumnCount)
                {
                    this.topFirstCol = this.grid.ColumnCount - 1;
                }
                this.grid.FirstDisplayedCell = this.grid.Rows[this.topLeftRow].Cells[this.topFirstCol];
            }
        }

        /// <summary>
        /// Scrolls so that the last row sits at the bottom of the view. For example, with client
        /// height 300, a 17-pixel horizontal scrollbar and 20-pixel rows: 300 - (17 + 20) = 263,
        /// and 263 / 20 = 13 rows fit. With 100 rows, lastRow is 99 and topRow is 87.
        /// </summary>
        public void SetLastCellRow()
        {
            if (this.grid.RowCount == 0)
            {
                return;
            }
            int cltsSize = this.grid.ClientSize.Height;
            int hzsbSize = 0;
            if ((this.grid.ScrollBars & System.Windows.Forms.ScrollBars.Horizontal) == System.Windows.Forms.ScrollBars.Horizontal)
            {
                hzsbSize = WinAPI.GetSystemMetrics(WinAPI.SystemMetric.SM_CYHSCROLL);
            }
            int rowtHeight = this.grid.Rows[0].Height;
            cltsSize -= hzsbSize + rowtHeight;
            int maxDisplayedRow = cltsSize / rowtHeight;
            int lastRow = this.grid.RowCount - 1;
            // grid has not rows loaded yet, bail out
            if (lastRow <= 0)
            {
                return;
            }
            // topRow is negative when every row fits, and then the scroll position is left as it
            // is.
            int topRow = lastRow - maxDisplayedRow + 1;
            if (topRow >= 0)
            {
                this.grid.FirstDisplayedCell = this.grid.Rows[topRow].Cells[0];
            }
        }

        /// <summary>
        /// Indexes are not checked, so an out-of-range row or column throws from the Rows or Cells
        /// collection.
        /// </summary>
        public void SetFirstCell(int row, int col)
        {
            this.grid.FirstDisplayedCell = this.grid.Rows[row].Cells[col];
        }

        public void SetFirstCellRow(int row)
        {
            this.grid.FirstDisplayedCell = this.grid.Rows[row].Cells[0];
        }

        /// <summary>
        /// Fills rows with the distinct row indexes of all selected cells in ascending order. The
        /// list is cleared first, so it ends up empty when nothing is selected. IndexOf makes the
        /// duplicate check a linear scan for each selected cell.
        /// </summary>
        public void GetSelectedRowsByCell(List<int> rows)
        {
            rows.Clear();
            DataGridViewSelectedCellCollection sc = this.grid.SelectedCells;
            if (sc.Count == 0)
            {
                return;
            }
            foreach (DataGridViewCell selectedCell in sc)
            {
                int rowIdx = selectedCell.RowIndex;
                if (rows.IndexOf(rowIdx) < 0)
                {
                    rows.Add(rowIdx);
                }
            }
            rows.Sort();
        }

        /// <summary>
        /// Counts distinct rows touched by selected cells without returning them; cells at (2,0),
        /// (2,3) and (5,1) give 2.
        /// </summary>
        public int GetSelectedRowsByCell()
        {
            DataGridViewSelectedCellCollection sc = this.grid.SelectedCells;
            if (sc.Count == 0)
            {
                return 0;
            }
            List<int> rowList = new List<int>();
            foreach (DataGridViewCell selectedCell in sc)
            {
                int rowIdx = selectedCell.RowIndex;
                if (rowList.IndexOf(rowIdx) < 0)
                {
                    rowList.Add(rowIdx);
                }
            }
            return rowList.Count;
        }

        /// <summary>
        /// Same as the row version but collects distinct column indexes, sorted ascending.
        /// </summary>
        public void GetSelectedCols(List<int> cols)
        {
            cols.Clear();
            DataGridViewSelectedCellCollection sc = this.grid.SelectedCells;
            if (sc.Count == 0)
            {
                return;
            }
            foreach (DataGridViewCell selectedCell in sc)
            {
                int colIdx = selectedCell.ColumnIndex;
                if (cols.IndexOf(colIdx) < 0)
                {
                    cols.Add(colIdx);
                }
            }
            cols.Sort();
        }

        /// <summary>
        /// Succeeds only when exactly one cell is selected. Otherwise it returns false with row and
        /// col set to 0, which is also a valid cell, so callers must check the result.
        /// </summary>
        public bool GetOneCell(out int row, out int col)
        {
            row = 0;
            col = 0;
            DataGridViewSelectedCellCollection sc = this.grid.SelectedCells;
            if (sc.Count != 1)
            {
                return false;
            }
            row = sc[0].RowIndex;
            col = sc[0].ColumnIndex;
            return true;
        }

        /// <summary>
        /// Reads SelectedRows, which holds only whole selected rows, unlike the by-cell versions
        /// that count any row with a selected cell.
        /// </summary>
        public void GetSelectedRowsByRow(List<int> rows)
        {
            rows.Clear();
            DataGridViewSelectedRowCollection sc = this.grid.SelectedRows;
            if (sc.Count == 0)
            {
                return;
            }
            foreach (DataGridViewRow selectedRow in sc)
            {
                int rowIdx = selectedRow.Index;
                if (rows.IndexOf(rowIdx) < 0)
                {
                    rows.Add(rowIdx);
                }
            }
            rows.Sort();
        }

        /// <summary>
        /// Count of distinct whole selected rows; returns 0 when none are selected.
        /// </summary>
        public int GetSelectedRowsByRow()
        {
            DataGridViewSelectedRowCollection sc = this.grid.SelectedRows;
            if (sc.Count == 0)
            {
                return 0;
            }
            List<int> rowList = new List<int>();
            foreach (DataGridViewRow selectedRow in sc)
            {
                int rowIdx = selectedRow.Index;
                if (rowList.IndexOf(rowIdx) < 0)
                {
                    rowList.Add(rowIdx);
                }
            }
            return rowList.Count;
        }

        /// <summary>
        /// Layout is suspended around the change so the grid re-lays out once.
        /// </summary>
        public void UnselectGrid()
        {
            this.grid.SuspendLayout();
            this.grid.ClearSelection();
            this.grid.ResumeLayout();
        }

        public void SelectAll()
        {
            this.grid.SuspendLayout();
            this.grid.SelectAll();
            this.grid.ResumeLayout();
        }

        /// <summary>
        /// Adds row 0 to the selection without clearing what is already selected.
        /// </summary>
        public void SelectFirstRow()
        {
            if (this.grid.RowCount > 0)
            {
                this.grid.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Toggles the Selected flag of each row, so selected rows become unselected and the rest
        /// become selected.
        /// </summary>
        public void Invert()
        {
            this.grid.SuspendLayout();
            for (int i = 0; i < this.grid.Rows.Count; i++)
            {
                this.grid.Rows[i].Selected = !this.grid.Rows[i].Selected;
            }
            this.grid.ResumeLayout();
        }

        /// <summary>
        /// The proposed size of int.MaxValue in both directions gives MeasureText no bounding box
        /// to limit the result.
        /// </summary>
        public void InitMeasure()
        {
            this.g = this.grid.CreateGraphics();
            // this should not be necassary, but we cant get widths to match
            this.tff = TextFormatFlags.NoPadding;
            this.size = new Size(int.MaxValue, int.MaxValue);
        }

        /// <summary>
        /// Must follow InitMeasure, because it disposes the Graphics that InitMeasure created.
        /// </summary>
        public void FreeMeasure()
        {
            this.g.Dispose();
        }

        /// <summary>
        /// Empty text returns 0 without measuring. Otherwise the text is measured with a fixed
        /// suffix from the embedded string table appended, so the width includes that suffix.
        /// InitMeasure must have been called first.
        /// </summary>
        public int StringWidth(string text, Font font)
        {
            if (text.Length == 0)
            {
                return 0;
            }
            Size sz = TextRenderer.MeasureText(this.g, text + Embedded.StringTable.GetString(61097), font, this.size, this.tff);
            return sz.Width;
        }

        /// <summary>
        /// Measures the same way as StringWidth but returns the height.
        /// </summary>
        public int StringHeight(string text, Font font)
        {
            if (text.Length == 0)
            {
                return 0;
            }
            Size sz = TextRenderer.MeasureText(this.g, text + Embedded.StringTable.GetString(61097), font, this.size, this.tff);
            return sz.Height;
        }

        /// <summary>
        /// Gets width and height from a single measurement; both are 0 for empty text.
        /// </summary>
        public void StringSize(string text, out int width, out int height, Font font)
        {
            if (text.Length == 0)
            {
                width = 0;
                height = 0;
            }
            else
            {
                Size sz = TextRenderer.MeasureText(this.g, text + Embedded.StringTable.GetString(61097), font, this.size, this.tff);
                width = sz.Width;
                height = sz.Height;
            }
        }

        /// <summary>
        /// Passes zero image sizes, so icon columns fall back to a width of 16 and rows use the
        /// computed text height, with a minimum of 17.
        /// </summary>
        public void SetGridColumns(List<string> text, string align, int heightAdj, Font font)
        {
            SetGridColumns(text, align, heightAdj, 0, 0, font);
            return;
        }

        /// <summary>
        /// align holds one character per column, and its length sets the column count, so text
        /// needs at least that many entries. 'C' or 'M' centres a column, 'R' right-aligns it, and
        /// any other character left-aligns it. Each text entry is the header and a sample cell text
        /// separated by a tab. Row height is the height of "A" × 1.25 × (1 + heightAdj/100); for
        /// example, 16 px with heightAdj 10 gives 20 × 1.1 = 22.
        /// </summary>
        public void SetGridColumns(List<string> text, string align, int heightAdj, int imgWidth, int imgHeight, Font font)
        {
            InitMeasure();
            bool hasRowIcons = false;
            try
            {
                int[] widths = new int[align.Length];
                this.grid.ColumnCount = align.Length;
                double h = this.StringHeight("A", font);
                h = h * 1.25;  // seems to be about 25% bigger
                double hAdj = 1 + (heightAdj / 100.0);
                int rowHeight = (int)(h * hAdj);
                
                // setup columns
                for (int i = 0; i < align.Length; i++)
                {
                    // dont want to sort
                    this.grid.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;

                    // set the header text
                    string[] sa = text[i].Split('\t');
                    this.grid.Columns[i].HeaderText = sa[0];

                    // need width of both header and entire column, if second header blank, 
                    // use width of first for both
                    int headerWidth;
                    int cellWidth;
                    // An empty entry, or one with no non-empty text after the tab, marks an icon
                    // column of width imgWidth, or 16 when imgWidth is 0. Any other column takes
                    // the wider of its header and sample text; for "Size\t999,999", the larger of
                    // the two measurements is used.
                    if (text[i].Length == 0 || sa.Length == 1 || sa[1].Length == 0)
                    {
                        // this is the extra width for column icons
                        hasRowIcons = true;
                        if (imgWidth > 0)
                        {
                            headerWidth = imgWidth;
                        }
                        else
                        {
                            headerWidth = 16;
                        }
                    }
                    else
                    {
                        headerWidth = this.StringWidth(sa[0], font);
                        cellWidth = this.StringWidth(sa[1], font);
                        if (headerWidth > cellWidth)
                        {
                            headerWidth = headerWidth;
                        }
                        else
                        {
                            headerWidth = cellWidth;
                        }
                    }
                    widths[i] = headerWidth;
                    switch (align[i])
                    {
                        default:
                            {
                                this.grid.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                                break;
                            }
                        case 'C':
                        case 'M':
                            {
                                this.grid.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                                break;
                            }
                        case 'R':
                            {
                                this.grid.Columns[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                                break;
                            }
                    }
                }

                // Height is set on the row template, so it applies to rows created after this
                // call.
                DataGridViewRow template = this.grid.RowTemplate;

                // if we have any icons set height to at least 17
                if (hasRowIcons)
                {
                    if (imgHeight > 0)   // if we have an image height passed, override
                    {
                        rowHeight = imgHeight;
                    }
                    if (rowHeight < 17)
                    {
                        template.MinimumHeight = 17;
                        template.Height = 17;
                    }
                    else
                    {
                        template.MinimumHeight = rowHeight;
                        template.Height = rowHeight;
                    }
                }
                else   // no icons, just set to this height
                {
                    template.MinimumHeight = rowHeight;
                    template.Height = rowHeight;
                }
                
                
                // align column widths
                for (int i = 0; i < align.Length; i++)
                {
                    if (text[0].Length == 0)
                    {
                        this.grid.Columns[i].Width = widths[i];  // icon size
                    }
                    else
                    {
                        this.grid.Columns[i].Width = widths[i];
                    }
                }
            }
            catch (Exception ex)
            {
                // The Graphics is disposed here because FreeMeasure is skipped. The rethrown
                // exception keeps only the original message, not its type or stack.
                this.g.Dispose();
                throw new System.Exception("Error: While setting initial grid properties\n\r" + ex.Message);
            }
            FreeMeasure();
            return;
        }


        /// <summary>
        /// Passes an image height of 0, which SetGridHeight raises to 1, so the computed text
        /// height normally wins.
        /// </summary>
        public void SetGridHeight(int heightAdj, Font font)
        {
            this.SetGridHeight(heightAdj, 0, font);
            return;
        }

        /// <summary>
        /// Header height comes from the height of "A": 1.5 times it when normal, otherwise 2.5
        /// times (h + h + h/2). A 16-pixel "A" gives 24 or 40.
        /// </summary>
        public void SetHeaderHeight(bool normal, Font font)
        {
            InitMeasure();

            double h = this.StringHeight("A", font);
            if (normal)
            {
                h = h * 1.5;
            }
            else
            {
                h = h + h + (h * 0.5);
            }
            this.grid.ColumnHeadersHeight = (int)h;
            FreeMeasure();
            return;
        }

        public void SetGridHeight(int heightAdj, int imageHeight, Font font)
        {
            InitMeasure();
            // The target height for image rows is one pixel taller than the image.
            imageHeight++;
            try
            {
                int rowHeight;
                int cc = this.grid.Columns.Count;
                int[] widths = new int[cc];
                DataGridViewContentAlignment[] aligns = new DataGridViewContentAlignment[cc];
                string[] texts = new string[cc];
                bool[] readonlys = new bool[cc];
                // Width, alignment, header text and read-only state of each column are saved
                // before any row change, so they can be put back afterwards.
                for (int i = 0; i < cc; i++)
                {
                    widths[i] = this.grid.Columns[i].Width;
                    aligns[i] = this.grid.Columns[i].DefaultCellStyle.Alignment;
                    texts[i] = this.grid.Columns[i].HeaderText;
                    readonlys[i] = this.grid.Columns[i].ReadOnly;
                }

                double h = this.StringHeight("A", font);
                h = h * 1.25;  // seems to be about 25% bigger
                double hAdj = 1 + (heightAdj / 100.0);
                rowHeight = (int)(h * hAdj);

                // setting the height causes lots of mucking around and messes up the col widths
                DataGridViewRow template = this.grid.RowTemplate;
                // Compares the template with whichever target applies, the image height if it is
                // larger, otherwise the text height, and skips the rebuild when the template
                // already has that height.
                if ((imageHeight > rowHeight) ? template.Height != imageHeight : template.Height != rowHeight)
                {
                    // save info to be restored, we cannot touch many things while rows exist
                    int rc = this.grid.RowCount;
                    int colc = this.grid.ColumnCount;
                    // Rows are removed and then re-created with the same count so that they take
                    // the new template height.
                    this.grid.RowCount = 0;

                    template = this.grid.RowTemplate;
                    if (imageHeight > rowHeight)
                    {
                        template.MinimumHeight = imageHeight;
                        template.Height = imageHeight;
                    } 
                    else
                    {
                        template.MinimumHeight = rowHeight;
                        template.Height = rowHeight;
                    }

                    this.grid.RowCount = rc;    // restore rows

                    // restore the columns
                    for (int i = 0; i < cc; i++)
                    {
                        // Restores the column properties saved above, after the rows have been
                        // re-created.
                        this.grid.Columns[i].Width = widths[i];
                        this.grid.Columns[i].DefaultCellStyle.Alignment = aligns[i];
                        this.grid.Columns[i].HeaderText = texts[i];
                        this.grid.Columns[i].ReadOnly = readonlys[i];
                    }
                }

            }
            catch (Exception ex)
            {
                this.g.Dispose();
                throw new System.Exception("Error: While setting initial grid properties\n\r" + ex.Message);
            }
            FreeMeasure();
            return;
        }

    }
}
