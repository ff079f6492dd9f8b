/*
 * Base class for handlers that place views in Prism regions. The constructor stores the region
 * manager and container. It also reads the shared display state from the context of the region
 * named MainWindowContentRegion, so that region must already exist when a handler is built.
 * ActivateView keeps one view per region: it reactivates a matching active view, or otherwise
 * clears the region and registers the requested type. ContentViewsHandler overrides the empty
 * HandleView.
 */
using System;
using System.Linq;
using System.Windows;
using SELDELOR.ZALVELIX.Display.Shared;
using SELDELOR.ZALVELIX.Display.Shared.Models;
using Prism.Ioc;
using Prism.Regions;

namespace SELDELOR.ZALVELIX.Display.ViewModels.ViewHandlers;

public class AbbyViewHandlerBase
{

        #region Constructor
        protected AbbyViewHandlerBase(IContainerProvider containerProvider, IRegionManager regionManager)
        {
            Container = containerProvider;
            RegionManager = regionManager;
            // This is a hard cast, so it fails if the region context holds any other type.
            DisplayState = (IAbbyDisplayState) RegionManager.Regions["MainWindowContentRegion"].Context;
        }
        #endregion

        #region Protected Properties

        protected IRegionManager RegionManager
        {
            get;
        }

        protected IAbbyDisplayState DisplayState
        {
            get;
        }

        protected IContainerProvider Container
        {
            get;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines the View to use
        /// </summary>
        public virtual void HandleView()
        {
            
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Decides which View should be added to a region
        /// </summary>
        /// <param name="regionName">region name that is being used.</param>
        /// <param name="viewToActivate">Type of View to add to region.</param>
        protected void ActivateView(string regionName, Type viewToActivate)
        {
            // An unknown region name is skipped silently rather than raising an error.
            if (!RegionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var region = RegionManager.Regions[regionName];

            if (region.ActiveViews.Any())
            {
                var currentActiveView = region.ActiveViews.First() as FrameworkElement;

                var currentView = currentActiveView?.DataContext as IView;

                // The match uses names. Type ContentView matches a view model whose Name is
                // "ContentView", whatever its namespace. Only the first active view is checked.
                if (currentView != null && viewToActivate.Name.Equals(currentView.Name))
                {
                    currentView.ReActivate();
                    return;
                }

                // Any other view is removed before registering, so the region never ends up
                // holding two active views from this method.
                region.RemoveAll();
            }

            RegionManager.RegisterViewWithRegion(regionName, viewToActivate);
        }
        #endregion
}
