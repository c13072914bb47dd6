namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using System;

    using System.Windows;

    /// <summary>
    /// Provides Attached Properties responsible for marking a region target to be used
    /// by the navigation.
    /// </summary>
    public class NavigationOutlets
    {
        /// <summary>
        /// A delegate notifying when the name attribute of a view was set.
        /// </summary>
        public static event EventHandler<string> OutletNameSetEvent;

        /// <summary>
        /// Using a DependencyProperty as the backing store for OutletName.
        /// This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty OutletNameProperty = DependencyProperty.RegisterAttached(
            "OutletName", 
            typeof(string), 
            typeof(NavigationOutlets),
            new PropertyMetadata(OnSetNameCallback));

        /// <summary>
        /// Sets the name of a navigation outlet.
        /// </summary>
        /// <param name="regionTarget">The navigation outlet.</param>
        /// <param name="regionName">The name of the navigation outlet.</param>
        public static void SetOutletName(DependencyObject regionTarget, string regionName)
        {
            // Null targets are rejected before SetValue, which would otherwise throw a
            // NullReferenceException.
            if (regionTarget == null)
            {
                throw new ArgumentNullException(nameof(regionTarget));
            }

            regionTarget.SetValue(OutletNameProperty, regionName);
        }

        /// <summary>
        /// Retrieves the name of a navigation outlet.
        /// </summary>
        /// <param name="regionTarget">The navigation outlet.</param>
        /// <returns>The name of the navigation outlet.</returns>
        public static string GetOutletName(DependencyObject regionTarget)
        {
            if (regionTarget == null)
            {
                throw new ArgumentNullException(nameof(regionTarget));
            }

            // A value that is not a string, or no value at all, gives null.
            return regionTarget.GetValue(OutletNameProperty) as string;
        }

        private static void OnSetNameCallback(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            // Raised with the element as sender on every change, including a reset to null;
            // subscribers on this static event are held for the whole process.
            OutletNameSetEvent?.Invoke(element, args.NewValue as string);
        }
    }
}
