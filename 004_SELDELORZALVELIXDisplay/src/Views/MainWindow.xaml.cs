using System.Windows;

namespace SELDELOR.ZALVELIX.Display
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
