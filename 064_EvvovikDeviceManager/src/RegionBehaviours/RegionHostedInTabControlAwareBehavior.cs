using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Prism.Regions;
using Prism.Regions.Behaviors;
using Evvovik.DeviceManager.API.Internal.Regions;
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    /// <summary>
    /// Sets each tab-control-aware view, or its view model, as the header of the TabItem that hosts
    /// it.
    /// </summary>
    public class RegionHostedInTabControlAwareBehavior : RegionBehavior, IHostAwareRegionBehavior
    {
        public const string BehaviorKey = "RegionHostedInTabControlAwareBehavior";

        /// <summary>
        /// The region's host control.
        /// </summary>
        public DependencyObject HostControl { get; set; }
        private TabControl _hostTabControl;

        /// <summary>
        /// Uses each tab-control-aware view as the header of its tab item, if the region is hosted in a tab control.
        /// </summary>
        protected override void OnAttach()
        {
            // HostControl must be set before attach. If it is not a TabControl, this behaviour
            // does nothing.
            _hostTabControl = HostControl as TabControl;

            if (_hostTabControl != null)
            {
                // TabItem containers exist only once the TabControl is loaded. Until then, headers
                // are applied from the Loaded handler to all views present at that time.
                if (_hostTabControl.IsLoaded)
                {
                    ApplyTabControlAwareToTabItems(Region.Views);
                }
                else
                {
                    _hostTabControl.Loaded += (s, e) => ApplyTabControlAwareToTabItems(Region.Views);
                }
                // Views added later are handled through the collection change.
                Region.Views.CollectionChanged += RegionViewsOnCollectionChanged;
            }
        }

        private void RegionViewsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions need a header. Removed views take their TabItem with them.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                ApplyTabControlAwareToTabItems(e.NewItems);
            }
        }

        private void ApplyTabControlAwareToTabItems(IEnumerable newRegionViews)
        {
            foreach (var newRegionView in newRegionViews)
            {
                // The view itself is checked first, then its view model through MvvmHelpers.
                var tabControlAware = newRegionView as IViewHostedInTabControlAware;
                if (tabControlAware != null)
                {
                    ApplyTabControlAwareToTabItem(newRegionView, tabControlAware);
                }
                else
                {
                    tabControlAware = MvvmHelpers.GetImplementerFromViewOrViewModel<IViewHostedInTabControlAware>(newRegionView);

                    if (tabControlAware != null)
                    {
                        ApplyTabControlAwareToTabItem(newRegionView, tabControlAware);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the tab-control-aware implementer as the header of the tab item hosting the view,
        /// once the host tab control is loaded.
        /// </summary>
        /// <param name="newRegionView">The view hosted in a tab item.</param>
        /// <param name="tabControlAware">The implementer used as the tab item's header.</param>
        private void ApplyTabControlAwareToTabItem(object newRegionView, IViewHostedInTabControlAware tabControlAware)
        {
            // Views added before load are skipped here. The Loaded handler covers them.
            if (_hostTabControl.IsLoaded)
            {
                var tabItem = GetTabItem(newRegionView);
                tabItem.Header = tabControlAware;
            }
        }

        private TabItem GetTabItem(object tabControlAwareRegion)
        {
            // The cast assumes the region's items are hosted in TabItem containers.
            return (TabItem)_hostTabControl.ItemContainerGenerator.ContainerFromItem(tabControlAwareRegion);
        }
    }
}
