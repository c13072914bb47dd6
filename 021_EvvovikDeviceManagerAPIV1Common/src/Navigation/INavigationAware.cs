namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using System.Windows;

    using Evvovik.DeviceManager.API.V1.Common.Logging;
    using Evvovik.DeviceManager.API.V1.Common.Modularity;

    /// <summary>
    /// Specifies the contract for a navigation aware view.
    /// In particular this is useful for viewmodels that need
    /// to contact with the navigation, preserving state between
    /// navigating from and to a view.
    /// </summary>
    /// <remarks>
    /// Requesting navigation brings the viewmodel in
    /// the scope of the navigation target hence the constructor
    /// of a viewmodel must be purged from initalization of all properties.
    /// </remarks>
    public interface INavigationAware
    {
        /// <summary>
        /// Usually called on a navigation request.
        /// This is the place where the state of a viewmodel
        /// should be re/created for a navigation target.
        /// </summary>
        /// <param name="parameters">Parameters needed to re/construct the view.</param>
        void OnNavigatedTo(NavigationParameters parameters);

        /// <summary>
        /// Usually called on a navigation from a declared view.
        /// This is the place where per scoped navigation target
        /// system resources shall be released.
        /// </summary>
        void OnNavigatedFrom();
    }
}
