/*
 * Code-behind of the dialog App registers under the name VolumeDialog.
 */
using System.Windows.Controls;

namespace SELDELOR.ZALVELIX.Display.Views
{
    public partial class VolumeDialog : UserControl
    {
        public VolumeDialog()
        {
            InitializeComponent();
        }
    }
}
