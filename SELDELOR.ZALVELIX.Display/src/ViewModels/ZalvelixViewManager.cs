/*
 * Applies a new display state. The state is first stored as the context of the main content
 * region. In screensaver mode, only a Volume dialog type leads to an action, which is opening the
 * volume dialog. Every other mode is passed to a new ContentViewsHandler, built from the container
 * and region manager, which handles the view.
 */
using SELDELOR.ZALVELIX.Display.Shared.Models;
using SELDELOR.ZALVELIX.Display.ViewModels.ViewHandlers;
using Prism.Ioc;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace SELDELOR.ZALVELIX.Display.ViewModels
{
    public class ZalvelixViewManager : IAbbyViewManager
    {
        private readonly IContainerProvider _containerProvider;
        private readonly IRegionManager _regionManager;
        private readonly IDialogService _dialogService;

        public ZalvelixViewManager(IContainerProvider containerProvider,
                               IRegionManager regionManager,
                               IDialogService dialogService)
        {
            _regionManager = regionManager;
            _containerProvider = containerProvider;
            _dialogService = dialogService;
        }

        public void ChangeState(IAbbyDisplayState nextState)
        {
            // The context is set before either branch runs, so it is updated in screensaver mode
            // too, even when no view or dialog follows.
            _regionManager.Regions["MainWindowContentRegion"].Context = nextState;
            switch (nextState.DisplayMode)
            {
                case DisplayMode.Screensaver:
                    // In screensaver mode, any dialog type other than Volume is ignored, so
                    // nothing is shown.
                    switch (nextState.DialogType)
                    {
                        case DialogType.Volume:
                            _dialogService.ShowDialog("VolumeDialog");
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    // A new handler is created on each call, so no handler state carries over
                    // between state changes.
                    new ContentViewsHandler(_containerProvider, _regionManager).HandleView();
                    break;
            }
        }
    }
}
