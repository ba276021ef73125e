/*
 * A small square control that fills itself with BackColor and draws a ForeColor frame BorderWidth
 * pixels thick. OnPaint builds the frame one pixel ring at a time. A Transparent BackColor is
 * replaced by the system Control color with a centered ~ mark. Changing BorderWidth or Enabled
 * triggers a repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoTo
{
    /// <summary>
    /// Swatch class
    /// </summary>
    public class Swatch : UserControl
    {
        /// <summary>
        /// Border width
        /// </summary>
        private Int32 _BorderWidth;

        /// <summary>
        /// Constructor
        /// </summary>
        public Swatch()
        {
            // Starts as a 25 by 25 square with a one-pixel frame.
            this.Width = 25;
            this.Height = 25;
            _BorderWidth = 1;

            InitializeComponents();
        }

        #region Initilization

        private void InitializeComponents()
        {
            this.SuspendLayout();

            this.Name = "Swatch";
            this.Paint += new PaintEventHandler(OnPaint);
            this.EnabledChanged += new EventHandler(OnEnabledChanged);

            this.ResumeLayout(false);
        }
        #endregion

        public Int32 BorderWidth
        {
            get { return _BorderWidth; }
            set
            {
                _BorderWidth = value;
                this.Invalidate();
            }
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Int32 width = _BorderWidth;
            Int32 i;
            Rectangle rectRect;
            Brush brFill;
            bool bErase = false;

            rectRect = new Rectangle(0, 0, this.Width, this.Height);

            // A transparent back color is not painted through. It is replaced by the Control color
            // and flagged so a ~ is drawn later.
            if (this.BackColor != Color.FromKnownColor(KnownColor.Transparent))
                brFill = new SolidBrush(this.BackColor);
            else
            {
                brFill = new SolidBrush(Color.FromKnownColor(KnownColor.Control));
                bErase = true;
            }
				
            Pen fore = new Pen(this.ForeColor, 1.0f);

            Point startline = new Point(0, 0);
            Point endline = new Point(this.Width - 1, 0);
            Point startline2 = new Point(0, this.Height - 1);
            Point endline2 = new Point(this.Width - 1, this.Height - 1);

            e.Graphics.FillRectangle(brFill, rectRect);

            i = width;

            // Each pass draws one row of the top edge, then moves it one pixel down and one pixel
            // in from each side. With BorderWidth 2 on a 25-pixel swatch, the rows are y 0 from x
            // 0 to 24 and y 1 from x 1 to 23, which gives mitred corners. A width of 0 or less
            // draws nothing.
            while (i-- > 0)
            {
                e.Graphics.DrawLine(fore, startline, endline);
                startline.X++;
                endline.X--;
                startline.Y++;
                endline.Y++;
            }

            // Undoes the loop's moves so the points return to the outer corners. The side edges
            // below start from these corners.
            startline.X -= width;
            endline.X += width;
            startline.Y -= width;
            endline.Y -= width;
            i = width;

            // The bottom edge steps upward from the last row in the same way.
            while (i-- > 0)
            {
                e.Graphics.DrawLine(fore, startline2, endline2);
                startline2.X++;
                endline2.X--;
                startline2.Y--;
                endline2.Y--;
            }

            startline2.X -= width;
            endline2.X += width;
            startline2.Y += width;
            endline2.Y += width;
            i = width;

            // The left edge joins the left ends of the top and bottom rows, stepping right and
            // shortening at both ends to meet the inset rows.
            while (i-- > 0)
            {
                e.Graphics.DrawLine(fore, startline, startline2);
                startline.X++;
                startline2.X++;
                startline.Y++;
                startline2.Y--;
            }

            startline.X -= width;
            startline2.X -= width;
            startline.Y -= width;
            startline2.Y += width;
            i = width;

            // Uses endline, restored after the top loop, and endline2, restored after the bottom
            // loop, stepping left each pass.
            while (i-- > 0)
            {
                e.Graphics.DrawLine(fore, endline, endline2);
                endline.X--;
                endline2.X--;
                endline.Y++;
                endline2.Y--;
            }

            if (bErase == true)
            {
                Brush txtb = new SolidBrush(base.ForeColor);
                StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Center;
                e.Graphics.DrawString("~", base.Font, txtb, rectRect, sf);
                txtb.Dispose();
                txtb = null;
            }
            
            // The brush and pen are created on every paint, so they are disposed here to free
            // their GDI handles.
            brFill.Dispose();
            brFill = null;

            fore.Dispose();
            fore = null;
		}

        private void OnEnabledChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }
    }
}
