/*
 * Code-behind of the shell window that App resolves in CreateShell.
 */
using System.Windows;

namespace SELDELOR.ZALVELIX.Display.Views
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
