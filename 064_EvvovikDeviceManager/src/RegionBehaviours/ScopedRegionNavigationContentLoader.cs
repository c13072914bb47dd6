using System;
using System.Linq;
using Prism.Ioc;
using Prism.Regions;

namespace Evvovik.DeviceManager.RegionBehaviours
{
    /// <summary>
    /// Finds the view for a navigation target: a view of that type already in the region is
    /// reused; otherwise the view registered for navigation under the target name (its full type
    /// name, see RegisterTypeForNavigation) is created and added to the region.
    /// </summary>
    public class ScopedRegionNavigationContentLoader : IRegionNavigationContentLoader
    {
        private readonly IContainerProvider _container;

        public ScopedRegionNavigationContentLoader(IContainerProvider container)
        {
            _container = container;
        }

        public object LoadContent(IRegion region, NavigationContext navigationContext)
        {
            if (region == null)
                throw new ArgumentNullException(nameof(region));
            if (navigationContext == null)
                throw new ArgumentNullException(nameof(navigationContext));

            var candidateTargetContract = navigationContext.Uri.OriginalString.Split('?')[0];

            var existingView = region.Views.FirstOrDefault(view => view.GetType().FullName == candidateTargetContract);
            if (existingView != null)
                return existingView;

            var newView = _container.Resolve(typeof(object), candidateTargetContract);
            region.Add(newView);
            return newView;
        }
    }
}
