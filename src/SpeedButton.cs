/*
 * Draws a custom push button that paints its own 3D bevel and shows a single image, an image from
 * one of two image lists, or a caption. Every appearance property stores its value and calls
 * Invalidate, so all drawing happens in OnPaint from the current fields. Mouse down and mouse up
 * toggle a pressed flag. Like the Down property, that flag makes the bevel sunken by swapping the
 * highlight and shadow colours. Enabling or disabling the control repaints it so the disabled
 * image list can take over.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.ComponentModel;
using System.Windows.Forms;

namespace SyvoTo
{
	public class SpeedButton : Control
	{
		private ImageList normalImages;
		private ImageList disabledImages;
		private int buttonIndex;
		private bool down;
		private bool flat;
		private bool pressed;
		private int bevelSize;
		private string caption;
		private Image image;
		private Color transparentColor;

		public SpeedButton()
		{
			// Turns off standard double-click behaviour, so the control raises no DoubleClick
			// event for rapid clicks.
			SetStyle(ControlStyles.StandardDoubleClick, false);
			transparentColor = Color.FromKnownColor(KnownColor.Magenta);
			this.Width = 25;
			this.Height = 25;
			// -1 means no image-list index is selected; OnPaint only looks at the image lists when
			// this is zero or more.
			buttonIndex = -1;
			bevelSize = 2;
			normalImages = null;
			disabledImages = null;
			image = null;
			pressed = false;
			caption = string.Empty;
			down = false;
			flat = false;
			this.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
			this.ForeColor = Color.FromKnownColor(KnownColor.WindowText);
			// The font family name comes from the embedded string table; the size is 8 points.
			this.Font = new Font(Embedded.StringTable.GetString(26975), (float)8.0, FontStyle.Regular, GraphicsUnit.Point);
		}

		[Description("Color used for background transparency."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public Color Transparent { get { return transparentColor; } set { transparentColor = value; Invalidate(); } }

		[Description("Text to appear on the button."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public string Caption { get { return caption; } set { caption = value; Invalidate(); } }

		[Description("Image for the button if not using an image list."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public Image Image { get { return image; }
			set
			{
				// The setter disposes any image it already holds before storing the new one, so an
				// image once assigned belongs to the control and should not be used elsewhere
				// after it is replaced.
				if (image != null)
				{
					image.Dispose();
					image = null;
				}
				image = value;
				Invalidate();
			}
		}

		[Description("Image list for normal button state."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public ImageList ButtonsNormal { get { return normalImages; } set { normalImages = value; Invalidate(); } }

		[Description("Image list for disabled button state."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public ImageList ButtonsDisabled { get { return disabledImages; } set { disabledImages = value; Invalidate(); } }

		[Description("Image index if using an image list."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public int ButtonIndex { get { return buttonIndex; } set { buttonIndex = value; Invalidate(); } }

		[Description("Set to true to lock the button in a down state."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public bool Down { get { return down; } set { down = value; Invalidate(); } }

		[Description("Set to true to lock the button in a flat state."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public bool Flat { get { return flat; } set { flat = value; Invalidate(); } }

		[Description("Width of the 3d frame around the button."),NotifyParentProperty(true),RefreshProperties(RefreshProperties.Repaint)]
		public int BevelSize { get { return bevelSize; } set { bevelSize = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// The bevel is sunken while the mouse is held down or while Down locks it.
			bool sunken = pressed;
			if (down) sunken = true;
			int real_bevel;
			// A flat button keeps a one-pixel bevel whatever BevelSize is, unless BevelSize is
			// zero or less, in which case the loops below draw no bevel at all.
			if (flat && bevelSize > 0)
				real_bevel = 1;
			else
				real_bevel = bevelSize;

			// create needed drawing materials
			Rectangle rect = new Rectangle(0,0,Width,Height);
			Brush backcolor_brush = new SolidBrush(BackColor);
			Brush forecolor_brush = new SolidBrush(ForeColor);
			Brush highlight_brush = new SolidBrush(Color.FromKnownColor(KnownColor.ButtonHighlight));
			Brush dark_brush = new SolidBrush(Color.FromKnownColor(KnownColor.ButtonShadow));
			Pen highlight_pen = new Pen(Color.FromKnownColor(KnownColor.ButtonHighlight), 1f);
			Pen dark_pen = new Pen(Color.FromKnownColor(KnownColor.ButtonShadow), 1f);
			Point upper_left = new Point(0,0);
			Point upper_right = new Point(Width-1,0);
			Point lower_left = new Point(0,Height-1);
			Point lower_right = new Point(Width-1,Height-1);

			// paint entire control
			e.Graphics.FillRectangle(backcolor_brush, rect);

			// paint bevel
			if (!sunken)
			{
				// top edge
				int i = real_bevel;
				// Each pass draws one line and moves both ends one pixel inward and one pixel
				// down. With a bevel of 2 on a 25-pixel button, the lines run from x 0 to 24 at y
				// 0 and from x 1 to 23 at y 1, which forms a mitred corner.
				while(i-->0)
				{
					e.Graphics.DrawLine(highlight_pen,upper_left,upper_right);
					upper_left.X++;
					upper_right.X--;
					upper_left.Y++;
					upper_right.Y++;
				}
				// Moves the corner points back to the control's edges so the next edge starts from
				// the outer corners again.
				upper_left.X -= real_bevel;
				upper_right.X += real_bevel;
				upper_left.Y -= real_bevel;
				upper_right.Y -= real_bevel;

				// bottom edge
				i = real_bevel;
				while(i-->0)
				{
					e.Graphics.DrawLine(dark_pen,lower_left,lower_right);
					lower_left.X++;
					lower_right.X--;
					lower_left.Y--;
					lower_right.Y--;
				}
				lower_left.X -= real_bevel;
				lower_right.X += real_bevel;
				lower_left.Y += real_bevel;
				lower_right.Y += real_bevel;

				// left edge
				i = real_bevel;
				while(i-->0)
				{
					e.Graphics.DrawLine(highlight_pen,upper_left,lower_left);
					upper_left.X++;
					lower_left.X++;
					upper_left.Y++;
					lower_left.Y--;
				}
				upper_left.X -= real_bevel;
				lower_left.X -= real_bevel;
				upper_left.Y -= real_bevel;
				lower_left.Y += real_bevel;

				// right edge
				i = real_bevel;
				while(i-->0)
				{
					// The right edge's points are not restored afterwards because no later step
					// uses them.
					e.Graphics.DrawLine(dark_pen,upper_right,lower_right);
					upper_right.X--;
					lower_right.X--;
					upper_right.Y++;
					lower_right.Y--;
				}
			}
			else
			{
				// top edge
				int i = real_bevel;
				// The sunken branch repeats the same geometry with shadow on the top and left and
				// highlight on the bottom and right, which gives the pressed look.
				while(i-->0)
				{
					e.Graphics.DrawLine(dark_pen,upper_left,upper_right);
					upper_left.X++;
					upper_right.X--;
					upper_left.Y++;
					upper_right.Y++;
				}
				upper_left.X -= real_bevel;
				upper_right.X += real_bevel;
				upper_left.Y -= real_bevel;
				upper_right.Y -= real_bevel;

				// bottom edge
				i = real_bevel;
				while(i-->0)
				{
					e.Graphics.DrawLine(highlight_pen,lower_left,lower_right);
					lower_left.X++;
					lower_right.X--;
					lower_left.Y--;
					lower_right.Y--;
				}
				lower_left.X -= real_bevel;
				lower_right.X += real_bevel;
				lower_left.Y += real_bevel;
				lower_right.Y += real_bevel;

				// left edge
				i = real_bevel;
				while(i-->0)
				{
					e.Graphics.DrawLine(dark_pen,upper_left,lower_left);
					upper_left.X++;
					lower_left.X++;
					upper_left.Y++;
					lower_left.Y--;
				}
				upper_left.X -= real_bevel;
				lower_left.X -= real_bevel;
				upper_left.Y -= real_bevel;
				lower_left.Y += real_bevel;

				// right edge
				i = real_bevel;
				while(i-->0)
				{
					e.Graphics.DrawLine(highlight_pen,upper_right,lower_right);
					upper_right.X--;
					lower_right.X--;
					upper_right.Y++;
					lower_right.Y--;
				}
			}

			// A directly assigned Image takes precedence over the image lists, and either one
			// takes precedence over the caption.
			if (image != null)
			{
				int image_width = image.Width;
				int image_height = image.Height;
				// Centres by integer division: a 16-pixel image on a 25-pixel button gets an
				// offset of 4.
				int off_x = (Width-image_width)/2;
				int off_y = (Height-image_height)/2;
				ImageAttributes attr = new ImageAttributes();
				// Using the same colour as both the low and high key makes only pixels of exactly
				// that colour transparent; the image-list path below does not apply this key.
				attr.SetColorKey(transparentColor,transparentColor);
				Rectangle dest_area = new Rectangle(off_x,off_y,image_width,image_height);
				e.Graphics.DrawImage(image,dest_area,0,0,image_width,image_height,GraphicsUnit.Pixel,attr);
			}
			else if (buttonIndex >= 0)
			{
				// Enabled chooses the list. If that list is null or the index is beyond its count,
				// nothing is drawn, and the caption is still skipped because buttonIndex is zero
				// or more.
				if (Enabled && normalImages != null && buttonIndex >= 0 && buttonIndex < normalImages.Images.Count)
				{
					// paint centered build image
					int off_x = (Width-normalImages.ImageSize.Width)/2;
					int off_y = (Height-normalImages.ImageSize.Height)/2;
					e.Graphics.DrawImage(normalImages.Images[ButtonIndex],new Rectangle(off_x,off_y,normalImages.ImageSize.Width,normalImages.ImageSize.Height));
				}
				else if (!Enabled && disabledImages != null && buttonIndex >= 0 && buttonIndex < disabledImages.Images.Count)
				{
					// paint centered build image
					int off_x = (Width-disabledImages.ImageSize.Width)/2;
					int off_y = (Height-disabledImages.ImageSize.Height)/2;
					e.Graphics.DrawImage(disabledImages.Images[ButtonIndex],new Rectangle(off_x,off_y,disabledImages.ImageSize.Width,disabledImages.ImageSize.Height));
				}
			}
			else if (caption.Length > 0)
			{
				// center the string
				StringFormat strfmt = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
				strfmt.LineAlignment = StringAlignment.Center;
				strfmt.Alignment = StringAlignment.Center;

				// paint caption
				e.Graphics.DrawString(caption,Font,forecolor_brush,rect,strfmt);
			}

			// update all objects
			forecolor_brush.Dispose();
			forecolor_brush = null;
			backcolor_brush.Dispose();
			backcolor_brush = null;
			highlight_brush.Dispose();
			highlight_brush = null;
			dark_brush.Dispose();
			dark_brush = null;
			highlight_pen.Dispose();
			highlight_pen = null;
			dark_pen.Dispose();
			dark_pen = null;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			// pressed only lasts from mouse down to mouse up; the repaint shows the sunken bevel
			// while the button is held.
			pressed = true;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			pressed = false;
			Invalidate();
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);
			// Repaints so OnPaint can switch between the normal and disabled image lists.
			Invalidate();
		}
	}
}
