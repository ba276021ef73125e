using System;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoTo
{
	/// <summary>
	/// Panel that draws a 3D border on the sides it is given.
	/// </summary>
	public class BorderPanel : Panel
	{
		private Border3DStyle border3DStyle = Border3DStyle.Etched;
		private Border3DSide borderSide = Border3DSide.All;

		public Border3DStyle Border3DStyle { get { return border3DStyle; } set { border3DStyle = value; Invalidate(); } }

		public Border3DSide BorderSide { get { return borderSide; } set { borderSide = value; Invalidate(); } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, border3DStyle, borderSide);
		}
	}
}
