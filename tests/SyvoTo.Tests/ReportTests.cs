using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using Xunit;

namespace SyvoTo.Tests
{
    public class ReportTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "syvoto-report-" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(dir);
            System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose() { Directory.Delete(dir, true); }

        private static ReportLib.FontSpecs Font(double points, bool bold)
        {
            return new ReportLib.FontSpecs { Name = "DejaVu Sans", Width = points, Height = points, Bold = bold, Color = Color.Black };
        }

        // Job 1: a columnar report printed through a preview controller, its page checked for ink
        [Fact]
        public void ColumnarReportPrintsPagesAsImages()
        {
            Assert.True(PrinterSettings.InstalledPrinters.Count > 0, "printing needs a CUPS queue (README)");
            var preview = new PreviewPrintController();
            var doc = new PrintDocument { PrintController = preview };
            var rep = new ReportLib();
            rep.Document = doc;
            rep.TypeOfReport = ReportLib.ReportType.Multipage;
            rep.Columns = 3;
            rep.DataRows = 120;
            rep.FontCellHeader = Font(10, true);
            rep.FontCellData = Font(9, false);
            rep.FontCellTotal = Font(9, true);
            rep.GridLines = ReportLib.GridLineType.Both;
            for (int c = 0; c < 3; c++)
            {
                rep.SetColumnHeader(c, "Column " + c);
                rep.SetColumnMode(c, Constants.FieldRender.Normal);
                rep.SetColumnJustify(c, c == 2 ? Constants.TextAlign.Right : Constants.TextAlign.Left);
            }
            for (int p = 0; p < 6; p++)
            {
                rep.SetTitleFont(ReportLib.TitleType.Title, (ReportLib.TitlePosition)p, Font(12, true));
                rep.SetTitleFont(ReportLib.TitleType.SubTitle, (ReportLib.TitlePosition)p, Font(8, false));
            }
            int pagesAsked = 0;
            rep.ReportEvent += e =>
            {
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedCellValue) e.CellData = "R" + e.CellRow + "C" + e.CellColumn;
                if (e.EventType == ReportLibEventArgs.ReportEventType.NeedTitle && e.TitleType == ReportLib.TitleType.Title && e.TitlePosition == ReportLib.TitlePosition.TopMiddle) e.TitleText = "Stamp list";
                if (e.EventType == ReportLibEventArgs.ReportEventType.NewPage) pagesAsked++;
            };
            Assert.True(rep.CalculateWidths(), rep.ErrorMessage);
            Assert.True(rep.SetColumnWidths(ReportLib.GridCenterType.Left, false), rep.ErrorMessage);
            Assert.True(rep.PrintReport(true), rep.ErrorMessage);
            PreviewPageInfo[] pages = preview.GetPreviewPageInfo();
            Assert.True(pages.Length > 1);
            pages[0].Image.Save(Path.Combine(Path.GetTempPath(), "syvoto-report-page1.png"));
            var bmp = (Bitmap)pages[0].Image;
            int dark = 0;
            for (int y = 0; y < bmp.Height; y += 2)
                for (int x = 0; x < bmp.Width; x += 2)
                    if (bmp.GetPixel(x, y).GetBrightness() < 0.5f) dark++;
            Assert.True(dark > 500, "page 1 has " + dark + " dark pixels");
        }
    }
}
