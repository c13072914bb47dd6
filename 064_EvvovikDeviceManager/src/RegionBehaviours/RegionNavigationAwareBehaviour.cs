/*
 * Calls OnNavigatedFrom on INavigationAware views or view models when they leave the region's
 * active views. It also calls it on every still-active view when a region property change finds
 * that the region has no region manager.
 */
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using Prism.Regions;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    public class RegionNavigationAwareBehaviour : RegionBehavior
    {
        public const string BehaviorKey = "RegionNavigationAwareBehaviour";

        protected override void OnAttach()
        {
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
            Region.PropertyChanged += RegionOnPropertyChanged;
        }

        private void RegionOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any property change triggers this handler, but it acts only while RegionManager is
            // null. Each further change while it stays null repeats the calls on the same active
            // views.
            if (Region.RegionManager != null)
                return;

            foreach (var view in Region.ActiveViews)
            {
                CheckNavigationAware(view);
            }
        }

        private void OnActiveViewsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only removals count as leaving, so Reset or Replace notifications produce no
            // OnNavigatedFrom calls.
            if (e.Action != NotifyCollectionChangedAction.Remove)
                return;

            foreach (var inactiveView in e.OldItems!)
            {
                CheckNavigationAware(inactiveView);
            }
        }

        private static void CheckNavigationAware(object inactiveView)
        {
            var implementer = MvvmHelpers.GetImplementerFromViewOrViewModel<INavigationAware>(inactiveView);
            implementer?.OnNavigatedFrom();
        }
    }
}
