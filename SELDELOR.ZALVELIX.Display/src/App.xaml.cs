using System.Windows;
using CefSharp;
using CefSharp.Wpf;
using Prism.Ioc;
using Prism.Unity;
using SELDELOR.ZALVELIX.Display.Shared.Models;
using SELDELOR.ZALVELIX.Display.ViewModels;
using SELDELOR.ZALVELIX.Display.Views;

namespace SELDELOR.ZALVELIX.Display
{
    /// <summary>
    /// The kiosk display: a main window with the content region, the content view navigated into it by the view
    /// manager, and the volume dialog.
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override Window CreateShell()
        {
            Cef.Initialize(new CefSettings());
            return Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterForNavigation<ContentView, ContentViewModel>(ContentViewModel.ViewName);
            containerRegistry.RegisterDialog<VolumeDialog, VolumeDialogViewModel>("VolumeDialog");
            containerRegistry.RegisterSingleton<IAbbyViewManager, ZalvelixViewManager>();
        }

        /// <summary>
        /// The content region needs a display state before the first navigation; the state engine changes it from then on.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Container.Resolve<IAbbyViewManager>().ChangeState(new DisplayState { DisplayMode = DisplayMode.Resident, Content = new DisplayContent() });
        }
    }
}
