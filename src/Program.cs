using System;
using System.Windows.Forms;

namespace SyvoTo
{
  internal static class Program
  {
    /// <summary>
    /// starts the fix tool
    /// </summary>
    [STAThread]
    private static void Main()
    {
      Application.Run( new Form1() );
    }
  }
}
