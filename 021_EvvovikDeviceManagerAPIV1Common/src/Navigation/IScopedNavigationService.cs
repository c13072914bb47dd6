namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Provides navigation in a specified scoped object.
    /// </summary>
    /// <remarks>
    /// This service is usually instantiated by the navigation framework
    /// and injected into the viewmodels of the navigating views or view
    /// groups themselves. Views use this to request navigation on given
    /// scoped targets. Should the target be missing, an exception is thrown.
    /// 
    /// Navigation services respect symmetry, i.e. it is highly recommended
    /// to use symmetric calls when creating this service. <see cref="INavigationAware"/>
    /// </remarks>
    public interface IScopedNavigationService
    {
        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <typeparam name="TView">The type of the view to navigate to.</typeparam>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        /// <remarks>
        /// No navigation parameters and back navigation history persistence is
        /// set by default.
        /// </remarks>
        bool RequestNavigate<TView>(string navigationRegionName)
            where TView : FrameworkElement;

        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <typeparam name="TView">The type of the view to navigate to.</typeparam>
        /// <param name="parameters">Navigation parameters.</param>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        /// <remarks>
        /// Back navigation history persistence is set by default.
        /// </remarks>
        bool RequestNavigate<TView>(string navigationRegionName, NavigationParameters parameters)
            where TView : FrameworkElement;

        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <typeparam name="TView">The type of the view to navigate to.</typeparam>
        /// <param name="navigationParameters">Navigation parameters.</param>
        /// <param name="persistInHistory">Persist in History.</param>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        bool RequestNavigate<TView>(string navigationRegionName, NavigationParameters navigationParameters,
            bool persistInHistory)
            where TView : FrameworkElement;
        
        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <param name="viewType">Type of view to navigate to.</param>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        /// <remarks>
        /// No navigation parameters and back navigation history persistence is
        /// set by default.
        /// </remarks>
        bool RequestNavigate(System.Type viewType, string navigationRegionName);

        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <param name="viewType">Type of view to navigate to.</param>
        /// <param name="parameters">Navigation parameters.</param>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        /// <remarks>
        /// Back navigation history persistence is set by default.
        /// </remarks>
        bool RequestNavigate(System.Type viewType, string navigationRegionName, NavigationParameters parameters);
        
        /// <summary>
        /// Requests scoped navigation.
        /// </summary>
        /// <param name="navigationRegionName">The scoped navigation target.</param>
        /// <param name="viewType">Type of view to navigate to.</param>
        /// <param name="parameters">Navigation parameters.</param>
        /// <param name="persistInHistory">Persist in History.</param>
        /// <returns>True, if navigation succeeds, otherwise false.</returns>
        bool RequestNavigate(System.Type viewType, string navigationRegionName, NavigationParameters parameters,
            bool persistInHistory);

        /// <summary>
        /// Goes back to previous view in scoped target specified.
        /// </summary>
        /// <param name="navigationRegionName">The scoped target specified.</param>
        /// <returns>True, if back navigation succeeds, otherwise false.</returns>
        bool GoBack(string navigationRegionName);

        /// <summary>
        /// Determines if back navigation is possible in the specified
        /// scoped navigation target.
        /// </summary>
        /// <param name="navigationRegionName">The specified scoped navigation target.</param>
        /// <returns>True, if back navigation is possible, otherwise false.</returns>
        bool CanGoBack(string navigationRegionName);

        /// <summary>
        /// Enumerator over all active view modeled objects in the specified
        /// navigation target.
        /// </summary>
        /// <param name="navigationRegionName">The specified navigation target.</param>
        /// <returns>All active view modeled objects.</returns>
        IEnumerable<object> GetActiveViews(string navigationRegionName);

        /// <summary>
        /// Clears/Empties a specified navigation target.
        /// </summary>
        /// <param name="navigationRegionName">The specified navigation target.</param>
        void ClearNavigationRegion(string navigationRegionName);
    }
}
