/*
 * Declares the enums, the FontSpecs struct and the event delegate nested inside the partial
 * ReportLib class; nothing here has behaviour.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using Xceed.Zip;

namespace SyvoTo
{
    public partial class ReportLib
    {
        /// <summary>
        /// ScreenOnly is the first member, so an unset ReportType field defaults to it.
        /// </summary>
        public enum ReportType { ScreenOnly, SingleRow, Multipage, Staggered, Block, SingleBlock}
        public enum GridLineType { None, Outline, Horizontal, Vertical, Both, }
        public enum PageOrientation { System, Portrait, Landscape }
        public enum TitlePosition {TopLeft, TopMiddle, TopRight,BottomLeft,  BottomMiddle, BottomRight};
        public enum TitleType { Title, SubTitle };
        public enum BlockDataType { None, Truncated, Scaled, Image };
        public enum GridCenterType { Left, Centered, Justified }

        /// <summary>
        /// Being a struct, FontSpecs is copied on assignment, so editing a copy leaves the original
        /// unchanged; its default has a null Name, zero sizes and Color.Empty.
        /// </summary>
        public struct FontSpecs
        {
            public string Name;
            public double Width;
            public double Height;
            public bool Bold;
            public bool Italic;
            public Color Color;
        }

        public delegate void ReportLibEventDelegate(ReportLibEventArgs event_args);
    }
}
