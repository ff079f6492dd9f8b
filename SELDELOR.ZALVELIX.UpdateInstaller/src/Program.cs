/*
 * Starts the installer's Windows Forms UI on an STA thread by running MainForm.
 */
using System;
using System.Windows.Forms;

namespace SELDELOR.ZALVELIX.UpdateInstaller
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
