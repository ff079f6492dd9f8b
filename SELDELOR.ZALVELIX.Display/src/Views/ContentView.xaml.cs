/*
 * Code-behind of the view App registers for navigation with ContentViewModel.
 */
using System.Windows.Controls;

namespace SELDELOR.ZALVELIX.Display.Views
{
    public partial class ContentView : UserControl
    {
        public ContentView()
        {
            InitializeComponent();
        }
    }
}
