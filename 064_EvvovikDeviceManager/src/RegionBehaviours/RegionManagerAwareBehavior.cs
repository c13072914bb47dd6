/*
 * A Prism region behavior that gives a scoped navigation service to views or view models
 * implementing ISupportScopedNavigation when they enter the region's Views collection, and clears
 * it when they leave. The service is created once, lazily, from the region manager attached to the
 * first such view that is a FrameworkElement carrying one, and it is then shared by all later
 * views of this region. InvokeOnRegionManagerAwareElement applies each assignment to the view
 * itself and to its DataContext.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using Prism.Regions;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    internal class RegionManagerAwareBehavior : RegionBehavior
    {
        private readonly ScopedNavigationServiceFactory _scopedNavigationServiceFactory;
        /// <summary>
        /// Stays null until a qualifying view carries the RegionManager attached property, so views
        /// added before that point receive null.
        /// </summary>
        private IScopedNavigationService _regionNavigationService;

        public const string BehaviorKey = "RegionManagerAwareBehavior";

        /// <summary>
        /// Initializes a new instance of the <see cref="RegionManagerAwareBehavior"/> class.
        /// </summary>
        /// <param name="scopedNavigationServiceFactory">The scoped navigation service factory.</param>
        public RegionManagerAwareBehavior(ScopedNavigationServiceFactory scopedNavigationServiceFactory)
        {
            _scopedNavigationServiceFactory = scopedNavigationServiceFactory;
        }

        /// <summary>
        /// Called when the behavior is attached.
        /// </summary>
        protected override void OnAttach()
        {
            Region.Views.CollectionChanged += OnViewsCollectionChanged;
        }

        private void OnViewsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add enters this branch. Remove is handled below, and other actions such as
            // Replace or Reset change nothing.
            bool isAddOrRemove = e.Action == NotifyCollectionChangedAction.Add;
            if (isAddOrRemove)
            {
                foreach (object view in e.NewItems!)
                {
                    // Views for which the helper finds no ISupportScopedNavigation implementer are
                    // skipped entirely.
                    if (MvvmHelpers.GetImplementerFromViewOrViewModel<ISupportScopedNavigation>(view) is not null)
                    {
                        if (_regionNavigationService is null)
                        {
                            var viewAsFrameworkElement = view as FrameworkElement;
                            // If the view is not a FrameworkElement or has no region manager
                            // attached, creation waits for a later view.
                            if (viewAsFrameworkElement?.GetValue(RegionManager.RegionManagerProperty) is IRegionManager regionManager)
                                _regionNavigationService = _scopedNavigationServiceFactory.Create(regionManager);
                        }

                        InvokeOnRegionManagerAwareElement(view, x =>
                        {
                            x.ScopedNavigationService = _regionNavigationService;
                        });
                    }
                }

                return;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (object view in e.OldItems!)
                {
                    // Clears the reference on both the view and its DataContext.
                    InvokeOnRegionManagerAwareElement(view, x => x.ScopedNavigationService = null);
                }
            }
        }

        private static void InvokeOnRegionManagerAwareElement(object item, Action<ISupportScopedNavigation> invocation)
        {
            var interfaceElement = item as ISupportScopedNavigation;
            if (interfaceElement != null)
                invocation(interfaceElement);

            if (item is not FrameworkElement frameworkElement)
                return;
            
            // If search for ISupportScopedNavigation through DataContext, then be sure to not invoke again when visited for a second
            // time through the actual ISupportScopedNavigation interface.
            if (frameworkElement.DataContext is not ISupportScopedNavigation dataContextElement) 
                return;
            
            // If the DataContext is the same object as the parent's, for example a view with no
            // view model of its own that inherits the host's DataContext, that object is not
            // treated as this view's implementer.
            if (frameworkElement.Parent is FrameworkElement parent && parent.DataContext is ISupportScopedNavigation parentDataContext && dataContextElement == parentDataContext)
                return;

            invocation(dataContextElement);
        }
    }
}
