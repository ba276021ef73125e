using System.Windows.Forms;

namespace SyvoTo
{
    // Inherit ListBox control
    public class DBListBox : System.Windows.Forms.ListBox
    {
        // Default Constructor
        public DBListBox()
        {
            // Set double-buffering to TRUE
            this.DoubleBuffered = true;
        }
    }
}
