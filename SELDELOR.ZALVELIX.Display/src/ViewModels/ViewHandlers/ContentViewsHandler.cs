/*
 * Puts the view named ContentView into the main content region. It navigates by name instead of
 * registering a type, as the base ActivateView does. If the region is missing, nothing happens.
 */
using System.Linq;
using System.Windows;
using SELDELOR.ZALVELIX.Display.Shared;
using Prism.Ioc;
using Prism.Regions;

namespace SELDELOR.ZALVELIX.Display.ViewModels.ViewHandlers;

public class ContentViewsHandler : AbbyViewHandlerBase
{
    #region Constructor
    public ContentViewsHandler(IContainerProvider containerProvider, IRegionManager regionManager) :
        base(containerProvider, regionManager)
    {
    }
    #endregion

    #region Base Class Overrides
    public override void HandleView()
    {

        if (!RegionManager.Regions.ContainsRegionWithName("MainWindowContentRegion"))
            return;

        var region = RegionManager.Regions["MainWindowContentRegion"];

        if (region.ActiveViews.Any())
        {
            var currentActiveView = region.ActiveViews.First() as FrameworkElement;

            var currentView = currentActiveView?.DataContext as IView;

            // When the first active view model already reports the name ContentView, it is
            // reactivated in place. A different view, or a DataContext that is not IView, triggers
            // navigation instead.
            if (currentView is not null && currentView.Name == "ContentView")
                currentView.ReActivate();
            else
                RegionManager.RequestNavigate
                    ("MainWindowContentRegion", "ContentView");
        }
        else
        {
            // An empty region also navigates, so the first call requests ContentView.
            RegionManager.RequestNavigate("MainWindowContentRegion", "ContentView");
        }

    }
    #endregion
}
