/*
 * Draws a rectangular control whose background is filled with BackColor and whose border is a
 * bevel several pixels wide, light on one pair of sides and dark on the other. BevelSize sets the
 * border width and Sunken sets which pair of sides is dark. Their setters and the resize and
 * enabled-change overrides all call Invalidate, so every change reaches OnPaint. OnPaint rebuilds
 * the whole picture from Width, Height and those two fields on each call.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SyvoTo
{
	/// <summary>
	/// Provides a simple custom control that implements a beveled border.
	/// </summary>
	public class BevelFrame : Control
	{
		/// <summary>
		/// Border thickness in pixels; each unit adds one line on every side. Starts at 1.
		/// </summary>
		private int m_bevelSize;
		/// <summary>
		/// When true, the top and left edges take the shadow color and the bottom and right edges
		/// the highlight color; when false the colors swap. Starts as true.
		/// </summary>
		private bool m_sunken;

		public BevelFrame () : base()
		{
			// Default state is a 25 by 25 control with a one-pixel sunken bevel on the system
			// button-face color.
			this.Width = 25;
			this.Height = 25;
			this.m_bevelSize = 1;
			this.m_sunken = true;
			
			this.BackColor = Color.FromKnownColor (KnownColor.ButtonFace);
			this.ForeColor = Color.FromKnownColor (KnownColor.WindowText);
			this.Font = new System.Drawing.Font("微软雅黑", 8, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
		}

		[NotifyParentProperty(true),
		 RefreshProperties(RefreshProperties.Repaint),
		 Description("Size of the bevel border.")]
		public int BevelSize
		{
			get
			{
				return this.m_bevelSize;
			}
			set
			{
				// Stored as given with no range check; Invalidate then queues a repaint so the new
				// width is drawn.
				this.m_bevelSize = value;
				this.Invalidate ();
			}
		}

		[NotifyParentProperty(true),
		 RefreshProperties(RefreshProperties.Repaint),
		 Description("Set to True to make the bevel have a sunken appearance.")]
		public bool Sunken
		{
			get
			{
				return this.m_sunken;
			}
			set
			{
				// Only the pen order changes, so a repaint is enough to flip the look.
				this.m_sunken = value;
				this.Invalidate ();
			}
		}

		protected override void OnPaint (PaintEventArgs e)
		{
			base.OnPaint (e);

			// declare our local variables.
			int m_bevelSize = this.m_bevelSize;
			Rectangle BaseRectangle = new Rectangle (0, 0, this.Width, this.Height);
			Brush bgBrush = new SolidBrush (BackColor);
			Brush fgBrush = new SolidBrush (ForeColor);
			Brush lightBrush = new SolidBrush (Color.FromKnownColor (KnownColor.ButtonHighlight));
			Brush shadowBrush = new SolidBrush (Color.FromKnownColor (KnownColor.ButtonShadow));
			Pen lightPen = new Pen (Color.FromKnownColor (KnownColor.ButtonHighlight), 1);
			Pen shadowPen = new Pen (Color.FromKnownColor (KnownColor.ButtonShadow), 1);
			// The corners are inclusive pixel positions, hence Width - 1 and Height - 1; the loops
			// below step them inward to draw concentric lines.
			Point point1 = new Point (0, 0);
			Point point2 = new Point (this.Width - 1, 0);
			Point point3 = new Point (0, this.Height - 1);
			Point point4 = new Point (this.Width - 1, this.Height - 1);
			e.Graphics.FillRectangle (bgBrush, BaseRectangle);
			// Raised look: highlight on the top and left edges, shadow on the bottom and right.
			if (this.m_sunken == false)
			{
				//TopLeftOuter
				while(m_bevelSize-- != 0)
				{
					// Pass i draws row i from x = i to Width-1-i; on a 25-wide control with
					// BevelSize 2 that is (0,0)-(24,0), then (1,1)-(23,1), which gives the mitred
					// inner corner. The local copy counts down to -1, so the field keeps its
					// value.
					e.Graphics.DrawLine (lightPen, point1, point2);
					point1.X++;
					point2.X--;
					point1.Y++;
					point2.Y++;
				}
				// Moves point1 and point2 back to the top corners, because the side loops below
				// start again from the outer corners; without this they would begin inside the
				// bevel.
				point1.X -= this.m_bevelSize;
				point2.X += this.m_bevelSize;
				point1.Y -= this.m_bevelSize;
				point2.Y -= this.m_bevelSize;                  
				//BottomRightOuter
				m_bevelSize = this.m_bevelSize;
				// The local counter ended at -1 in the previous loop, so it is reloaded from the
				// field before each loop.
				while(m_bevelSize-- != 0)
				{
					// Pass i draws row Height-1-i from x = i to Width-1-i.
					e.Graphics.DrawLine (shadowPen, point3, point4);
					point3.X++;
					point4.X--;
					point3.Y--;
					point4.Y--;
				}
				point3.X -= this.m_bevelSize;
				point4.X += this.m_bevelSize;
				point3.Y += this.m_bevelSize;
				point4.Y += this.m_bevelSize;
				//TopLeftInner
				m_bevelSize = this.m_bevelSize;
				while(m_bevelSize-- != 0)
				{
					// Pass i draws column i from y = i to Height-1-i; drawn after the rows, it
					// overwrites the row ends it shares at the left corners.
					e.Graphics.DrawLine (lightPen, point1, point3);
					point1.X ++;
					point3.X ++;
					point1.Y ++;
					point3.Y --;
				}
				point1.X -= this.m_bevelSize;
				point3.X -= this.m_bevelSize;
				point1.Y -= this.m_bevelSize;
				point3.Y += this.m_bevelSize;
				//BottomRightInner
				m_bevelSize = this.m_bevelSize;
				while(m_bevelSize-- != 0)
				{
					// Pass i draws column Width-1-i from y = i to Height-1-i. Being last, it wins
					// the shared pixels at the right corners, and no restore is needed since
					// nothing later reads the points.
					e.Graphics.DrawLine (shadowPen, point2, point4);
					point2.X --;
					point4.X --;
					point2.Y ++;
					point4.Y --;
				}
			}
			else
			{
				//TopLeftOuter     
				while(m_bevelSize-- != 0)
				{
					// Same geometry as the raised branch with the pens swapped: the top and left
					// edges take shadowPen, the bottom and right take lightPen.
					e.Graphics.DrawLine (shadowPen, point1, point2);
					point1.X ++;
					point2.X --;
					point1.Y ++;
					point2.Y ++;
				}
				point1.X -= this.m_bevelSize;
				point2.X += this.m_bevelSize;
				point1.Y -= this.m_bevelSize;
				point2.Y -= this.m_bevelSize;
				//BottomRightOuter
				m_bevelSize = this.m_bevelSize;
				while(m_bevelSize-- != 0)
				{
					e.Graphics.DrawLine (lightPen, point3, point4);
					point3.X ++;
					point4.X --;
					point3.Y --;
					point4.Y --;
				}
				point3.X -= this.m_bevelSize;
				point4.X += this.m_bevelSize;
				point3.Y += this.m_bevelSize;
				point4.Y += this.m_bevelSize;
    
				//TopLeftInner
				m_bevelSize = this.m_bevelSize;
				while(m_bevelSize-- != 0)
				{
					e.Graphics.DrawLine (shadowPen, point1, point3);
					point1.X ++;
					point3.X ++;
					point1.Y ++;
					point3.Y --;
				}
				point1.X -= this.m_bevelSize;
				point3.X -= this.m_bevelSize;
				point1.Y -= this.m_bevelSize;
				point3.Y += this.m_bevelSize;
				//BottomRightInner
				m_bevelSize = this.m_bevelSize;
				while(m_bevelSize-- != 0)
				{
					e.Graphics.DrawLine (lightPen, point2, point4);
					point2.X --;
					point4.X --;
					point2.Y ++;
					point4.Y --;
				}
			}
			//Removing Unused Resources
			fgBrush.Dispose ();
			fgBrush = null;
			// Pens and brushes are created on every paint and released here after drawing.
			bgBrush.Dispose ();
			bgBrush = null;
			lightBrush.Dispose ();
			lightBrush = null;
			shadowBrush.Dispose ();
			shadowBrush = null;
			lightPen.Dispose ();
			lightPen = null;
			shadowPen.Dispose ();
			shadowPen = null;
		}

		protected override void OnEnabledChanged (EventArgs e)
		{
			base.OnEnabledChanged (e);
			// Repaints so the control redraws after its enabled state changes.
			this.Invalidate ();
		}

		protected override void OnResize (EventArgs e)
		{
			// The corner points come from Width and Height, so a resize must repaint the whole
			// control.
			base.OnResize(e);
			this.Invalidate();
		}
	}
}
