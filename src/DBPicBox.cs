/*
 * A PictureBox whose only change is turning on double buffering.
 */
using System.Windows.Forms;

namespace SyvoTo
{
    public class DBPicBox : PictureBox
    {
        public DBPicBox()
        {

            // DoubleBuffered is protected, so only a subclass can set it.
            this.DoubleBuffered = true;
        }
    }
}
