/*
 * Supplies the main window's bindable title and version, and keeps its region member alive across
 * navigation.
 */
using Prism.Mvvm;
using Prism.Regions;

namespace SELDELOR.Abby.Kiosk.ViewModels
{
    public class MainWindowViewModel : BindableBase, IRegionMemberLifetime
    {
        private string _mainWindowTitle = "SELDELOR Abby v3.0";

        public string MainWindowTitle
        {
            get => _mainWindowTitle;
            set => SetProperty(ref _mainWindowTitle, value);
        }

        public string ApplicationVersion
        {
            get => "3.0";            
        }


        /// <summary>
        /// Prism keeps this instance in the region instead of discarding it.
        /// </summary>
        public bool KeepAlive
        {
            get => true;
        }
    }
}
