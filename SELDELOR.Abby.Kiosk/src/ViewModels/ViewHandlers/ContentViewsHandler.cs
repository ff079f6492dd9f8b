/*
 * Handlers put a view into a Prism region, reusing the view already active there when it matches.
 * The base constructor reads the display state from the main content region's context, so that
 * region must exist before any handler is built. ActivateView works with any region and a view
 * type. ContentViewsHandler.HandleView brings the main content region to ContentView by navigating
 * by name.
 */
using System.Linq;
using Prism.Ioc;
using Prism.Regions;
using SELDELOR.Abby.Kiosk.Shared;

namespace SELDELOR.Abby.Kiosk.ViewModels.ViewHandlers
{
    public class AbbyViewHandlerBase
    {
        protected AbbyViewHandlerBase(IContainerProvider containerProvider, IRegionManager regionManager)
        {
            Container = containerProvider;
            RegionManager = regionManager;
            // Read once at construction, so a context object swapped in later is not seen through
            // DisplayState.
            DisplayState = (SELDELOR.Abby.Kiosk.Shared.Models.IAbbyDisplayState)RegionManager.Regions["MainWindowContentRegion"].Context;
        }
        protected IRegionManager RegionManager { get; }
        protected Shared.Models.IAbbyDisplayState DisplayState { get; }
        protected IContainerProvider Container { get; }

        public virtual void HandleView() { }

        protected void ActivateView(string regionName, System.Type viewToActivate)
        {
            // A missing region makes the call return without doing anything.
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;
            
            var region = RegionManager.Regions[regionName];
            if (region.ActiveViews.Any())
            {
               var activeView = region.ActiveViews.First();
               // Only the first active view is checked: the type's short name is compared with the
               // view model's Name, so a type named ContentView matches a view model whose Name is
               // "ContentView".
               if (activeView is System.Windows.FrameworkElement fe && fe.DataContext is IView view)
               {
                    if (viewToActivate.Name.Equals(view.Name))
                    {
                        // Reactivating keeps the existing instance and its state instead of
                        // building another.
                        view.ReActivate();
                        return;
                    }
               }
               // Clearing first keeps the old view from staying beside the newly registered one.
               region.RemoveAll();
            }
            RegionManager.RegisterViewWithRegion(regionName, viewToActivate);
        }
    }
    public class ContentViewsHandler : AbbyViewHandlerBase
    {
        public ContentViewsHandler(IContainerProvider containerProvider, IRegionManager regionManager) : base(containerProvider, regionManager)
        {
        }

        public override void HandleView()
        {
            if (!RegionManager.Regions.ContainsRegionWithName("MainWindowContentRegion"))
                return;

            var region = RegionManager.Regions["MainWindowContentRegion"];
            if (region.ActiveViews.Any())
            {
                var activeView = region.ActiveViews.First();
                IView view = null;
                // A view that is not a FrameworkElement, or whose DataContext is not an IView,
                // leaves view null and falls through to navigation.
                if (activeView is System.Windows.FrameworkElement fe)
                    view = fe.DataContext as IView;
                // Unlike ActivateView, nothing is removed here, and a different active view is
                // handled only by navigation.
                if (view != null && view.Name == "ContentView")
                    view.ReActivate();
                else
                    RegionManager.RequestNavigate("MainWindowContentRegion", "ContentView");
            }
            else
            {
                // An empty region also navigates, so the first call shows ContentView.
                RegionManager.RequestNavigate("MainWindowContentRegion", "ContentView");
            }
        }
    }
}
