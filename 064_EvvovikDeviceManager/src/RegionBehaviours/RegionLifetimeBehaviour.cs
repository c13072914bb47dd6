/*
 * Removes views from the region that are no longer active whenever a view becomes active, unless
 * the view or its view model asks to stay alive. OnAttach hooks the region's active-view
 * collection, and each Add notification starts one sweep over every view in the region.
 */
using System.Collections.Specialized;
using System.Linq;
using Evvovik.DeviceManager.API.V1.Common.Logging;
using Prism.Regions;
using Evvovik.DeviceManager.API.V1.Common.Navigation;
using Prism.Common;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    public class RegionLifetimeBehaviour : RegionBehavior
    {
        public const string BehaviorKey = "RegionLifetimeBehaviour";
        private readonly ILogger _log;

        /// <summary>
        /// Initializes a new instance of <see cref="RegionLifetimeBehaviour"/>.
        /// </summary>
        public RegionLifetimeBehaviour(ILoggerFactory loggerFactory)
        {
            _log = loggerFactory.GetLogger(GetType());
        }

        /// <summary>
        /// Attach to the ActiveViews changing event.
        /// </summary>
        protected override void OnAttach()
        {
            // Only activations are watched, so a view added to the region without being activated
            // stays until a later activation starts a sweep.
            Region.ActiveViews.CollectionChanged += OnActiveViewsChanged;
        }

        private void OnActiveViewsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action != NotifyCollectionChangedAction.Add)
            {
                return;
            }

            // ToList takes a snapshot because Region.Remove changes Region.Views while the loop
            // runs.
            foreach (var view in Region.Views.ToList())
            {
                if (Region.ActiveViews.Contains(view) || ShouldKeepAlive(view))
                {
                    continue;
                }

                _log.Debug($"Removing view {view.GetType()} from workspace region");
                Region.Remove(view);
            }
        }

        /// <summary>
        /// A view is kept only when an IKeepAlive implementer is found on the view or its view
        /// model and its KeepAlive is true; if none is found, the view is removed.
        /// </summary>
        private static bool ShouldKeepAlive(object inactiveView)
        {
            var keepAliveSlot = MvvmHelpers.GetImplementerFromViewOrViewModel<IKeepAlive>(inactiveView);
            return keepAliveSlot != null && keepAliveSlot.KeepAlive;
        }
    }
}
