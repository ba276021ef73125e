using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;

namespace SyvoTo
{
	/// <summary>
	/// Draws report pages through System.Drawing on the page it is given.
	/// All positions and sizes are in inches from the page origin; font sizes are in points.
	/// Pages are drawn in Display units, which on a printed page are 1/100 inch.
	/// </summary>
	public class GDIPrint
	{
		public enum GDITextAlign { TA_NOUPDATECP = 0, TA_BOTTOM = 8, TA_BASELINE = 24 }
		public enum TextJustify { Left, Center, Right }
		public enum ImageJustify { Top, Center, Bottom }
		public enum ScaleMethod { Contained }
		public enum EndCaps { Flat, Square }

		private const float Unit = 100f;
		private Graphics page;
		private Graphics measure = Graphics.FromImage(new Bitmap(1, 1));
		private PrinterSettings device;
		private double[] deviceInfo;
		private Font font;
		private Color fontColor;
		private double fontPoints, fontXScale = 1;
		private int fontAngle;
		private StreamWriter debug;
		private StringFormat format = new StringFormat(StringFormat.GenericTypographic);

		public double LeftMargin, RightMargin, TopMargin, BottomMargin, CursorX, CursorY, PageWidth, PageHeight, FontScaleMin, FontScaleAmount;
		public int MaxPixels;
		public string ErrorMessage = "";
		public Color GFXColor = Color.Black;
		public bool TextEllipsis, FontScaling, SuppressOutput;
		public TextJustify Justification;
		public GDITextAlign TextAlignment;

		public GDIPrint()
		{
			format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
		}

		/// <summary>
		/// The page's device context (from Graphics.GetHdc); IntPtr.Zero lets go of the page.
		/// </summary>
		public IntPtr PrinterDC
		{
			set
			{
				if (page != null) { page.Dispose(); }
				page = value == IntPtr.Zero ? null : Graphics.FromHdc(value);
				if (page != null) { page.PageUnit = GraphicsUnit.Display; }
			}
		}

		private Graphics G { get { return page ?? measure; } }

		/// <summary>
		/// Opens the named printer (blank for the default) for measuring and page size.
		/// </summary>
		public bool SetDeviceContext(string printerName)
		{
			device = new PrinterSettings();
			if (!string.IsNullOrEmpty(printerName)) { device.PrinterName = printerName; }
			if (device.IsValid) { return true; }
			ErrorMessage = "Printer '" + printerName + "' is not available.";
			device = null;
			return false;
		}

		/// <summary>
		/// Reads the printable page size into PageWidth and PageHeight: the size given to
		/// SetDeviceInfo, else the page being drawn, else the printer opened by SetDeviceContext.
		/// </summary>
		public void GetDeviceInfo()
		{
			RectangleF r;
			if (deviceInfo != null) { PageWidth = deviceInfo[0]; PageHeight = deviceInfo[1]; return; }
			if (page != null) { r = page.VisibleClipBounds; r = new RectangleF(0, 0, r.Width / Unit, r.Height / Unit); }
			else if (device != null)
			{
				PageSettings ps = device.DefaultPageSettings;
				r = ps.PrintableArea;
				if (r.Width <= 0) { r = new RectangleF(0, 0, ps.PaperSize.Width, ps.PaperSize.Height); }
				r = new RectangleF(0, 0, r.Width / Unit, r.Height / Unit);
			}
			else { return; }
			PageWidth = r.Width;
			PageHeight = r.Height;
		}

		/// <summary>
		/// Sets the printable size and the offset of its origin on the page, all in inches.
		/// </summary>
		public void SetDeviceInfo(double width, double height, double offX, double offY)
		{
			deviceInfo = new double[] { width, height, offX, offY };
			PageWidth = width;
			PageHeight = height;
		}

		/// <summary>
		/// Closes the output: true also lets go of the printer opened by SetDeviceContext.
		/// </summary>
		public void ClosePrint(bool closeDevice)
		{
			if (page != null) { page.Flush(); }
			if (debug != null) { debug.Flush(); }
			if (closeDevice) { device = null; }
		}

		public bool SetFont(string name, double width, double height, int angle, bool bold, bool italic, Color color, bool underline, bool strikeout)
		{
			FontStyle style = (bold ? FontStyle.Bold : 0) | (italic ? FontStyle.Italic : 0) | (underline ? FontStyle.Underline : 0) | (strikeout ? FontStyle.Strikeout : 0);
			try
			{
				Font f = MakeFont(name ?? "", height, style);
				if (font != null) { font.Dispose(); }
				font = f;
			}
			catch (Exception e)
			{
				ErrorMessage = "Font '" + name + "' " + height + "pt: " + e.Message;
				return false;
			}
			fontPoints = height;
			fontXScale = width > 0 && height > 0 ? width / height : 1;
			fontAngle = angle;
			fontColor = color;
			return true;
		}

		private static Font MakeFont(string name, double points, FontStyle style)
		{
			return new Font(name, (float)(points / 72 * Unit), style, GraphicsUnit.World);
		}

		private double Width(string text, Font f)
		{
			if (string.IsNullOrEmpty(text)) { return 0; }
			return G.MeasureString(text, f, PointF.Empty, format).Width / Unit * fontXScale;
		}

		public double TextWidthInch(string text)
		{
			return Width(text, font);
		}

		/// <summary>
		/// Width of the widest line, tabs counting as spaces.
		/// </summary>
		public double TextWidthSplit(string text)
		{
			double w = 0;
			foreach (string line in (text ?? "").Split('\r')) { w = Math.Max(w, TextWidthInch(line.Replace('\t', ' '))); }
			return w;
		}

		/// <summary>
		/// Line height of the current font.
		/// </summary>
		public double TextHeightInch(string text)
		{
			return font.Size * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style) / Unit;
		}

		/// <summary>
		/// Prints text at CursorX/CursorY. Left starts at CursorX, Center and Right place it between
		/// LeftMargin and RightMargin; TextAlignment says whether CursorY is the top, bottom or
		/// baseline. FontScaling shrinks the font, TextEllipsis cuts the text to fit the margins.
		/// </summary>
		public void PrintText(string text)
		{
			Font f = font;
			text = text ?? "";
			double room = RightMargin - LeftMargin, w = Width(text, f);
			if (FontScaling && room > 0 && FontScaleAmount > 0)
			{
				for (double pts = fontPoints - FontScaleAmount; w > room && pts >= FontScaleMin; pts -= FontScaleAmount)
				{
					if (f != font) { f.Dispose(); }
					f = MakeFont(font.Name, pts, font.Style);
					w = Width(text, f);
				}
			}
			if (TextEllipsis && room > 0 && w > room)
			{
				while (text.Length > 0 && Width(text + "...", f) > room) { text = text.Substring(0, text.Length - 1); }
				text += "...";
				w = Width(text, f);
			}
			double x = CursorX;
			if (Justification == TextJustify.Center) { x = (LeftMargin + RightMargin - w) / 2; }
			else if (Justification == TextJustify.Right) { x = RightMargin - w; }
			double y = 0, em = f.FontFamily.GetEmHeight(f.Style);
			if (TextAlignment == GDITextAlign.TA_BOTTOM) { y = -f.Size * (f.FontFamily.GetCellAscent(f.Style) + f.FontFamily.GetCellDescent(f.Style)) / em; }
			else if (TextAlignment == GDITextAlign.TA_BASELINE) { y = -f.Size * f.FontFamily.GetCellAscent(f.Style) / em; }
			Trace("Text", x, CursorY, w, text);
			if (!SuppressOutput && page != null && text.Length > 0)
			{
				GraphicsState state = page.Save();
				page.TranslateTransform(X(x), Y(CursorY));
				page.RotateTransform(fontAngle);
				page.ScaleTransform((float)fontXScale, 1);
				using (Brush b = new SolidBrush(fontColor)) { page.DrawString(text, f, b, 0, (float)y, format); }
				page.Restore(state);
			}
			if (f != font) { f.Dispose(); }
		}

		public void DrawLine(double weight, double x1, double y1, double x2, double y2, EndCaps caps)
		{
			Trace("Line", x1, y1, weight, x2 + "," + y2);
			if (SuppressOutput || page == null) { return; }
			using (Pen p = new Pen(GFXColor, (float)(weight * Unit)))
			{
				p.StartCap = p.EndCap = caps == EndCaps.Square ? LineCap.Square : LineCap.Flat;
				page.DrawLine(p, X(x1), Y(y1), X(x2), Y(y2));
			}
		}

		public void FillRectangle(Graphics g, double x, double y, double width, double height, Color color)
		{
			Trace("Fill", x, y, width, height.ToString());
			if (SuppressOutput) { return; }
			GraphicsUnit unit = g.PageUnit;
			g.PageUnit = GraphicsUnit.Display;
			using (Brush b = new SolidBrush(color)) { g.FillRectangle(b, X(x), Y(y), (float)(width * Unit), (float)(height * Unit)); }
			g.PageUnit = unit;
		}

		/// <summary>
		/// Draws an image file scaled to fit inside the box, keeping its shape, centred across
		/// and placed by justify up and down, on the back colour; MaxPixels (when above zero)
		/// limits the pixels sent for it.
		/// </summary>
		public void PrintImage(Graphics g, double x, double y, ScaleMethod method, double width, double height, int angle, string file, Color back, ImageJustify justify)
		{
			Trace("Image", x, y, width, file);
			if (SuppressOutput) { return; }
			using (Image img = Image.FromFile(file))
			{
				if (angle != 0) { img.RotateFlip(angle == 90 ? RotateFlipType.Rotate90FlipNone : angle == 180 ? RotateFlipType.Rotate180FlipNone : RotateFlipType.Rotate270FlipNone); }
				double scale = Math.Min(width / img.Width, height / img.Height), w = img.Width * scale, h = img.Height * scale;
				x += (width - w) / 2;
				if (justify == ImageJustify.Center) { y += (height - h) / 2; }
				else if (justify == ImageJustify.Bottom) { y += height - h; }
				double px = Math.Max(w, h) * Unit, limit = MaxPixels > 0 && px > MaxPixels ? MaxPixels / px : 1;
				using (Bitmap bmp = new Bitmap(Math.Max(1, (int)(w * Unit * limit)), Math.Max(1, (int)(h * Unit * limit))))
				{
					using (Graphics bg = Graphics.FromImage(bmp))
					{
						bg.Clear(back);
						bg.InterpolationMode = g.InterpolationMode;
						bg.DrawImage(img, 0, 0, bmp.Width, bmp.Height);
					}
					// Clipped to the box, because a copying compositing mode may otherwise clear
					// the page around the image.
					GraphicsState state = g.Save();
					g.PageUnit = GraphicsUnit.Display;
					RectangleF r = new RectangleF(X(x), Y(y), (float)(w * Unit), (float)(h * Unit));
					g.SetClip(r);
					g.DrawImage(bmp, r);
					g.Restore(state);
				}
			}
		}

		private float X(double inches) { return (float)((inches + (deviceInfo == null ? 0 : deviceInfo[2])) * Unit); }
		private float Y(double inches) { return (float)((inches + (deviceInfo == null ? 0 : deviceInfo[3])) * Unit); }

		/// <summary>
		/// Writes every drawing call to the file until CloseDebug.
		/// </summary>
		public void OpenDebug(string fileName)
		{
			CloseDebug();
			debug = new StreamWriter(fileName);
		}

		public void CloseDebug()
		{
			if (debug != null) { debug.Close(); }
			debug = null;
		}

		private void Trace(string what, double x, double y, double size, string text)
		{
			if (debug != null) { debug.WriteLine(what + "\t" + x.ToString("0.000") + "\t" + y.ToString("0.000") + "\t" + size.ToString("0.000") + "\t" + text + (SuppressOutput ? "\t(suppressed)" : "")); }
		}
	}
}
