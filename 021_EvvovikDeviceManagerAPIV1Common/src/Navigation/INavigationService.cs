namespace Evvovik.DeviceManager.API.V1.Common.Navigation
{
    using System;
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Declares all methods required by a navigation service.
    /// </summary>
    public interface INavigationService : IScopedNavigationService
    {
        #region per view types/messages
        /// <summary>
        /// Requests Navigation to a registered view based on type.
        /// </summary>
        /// <typeparam name="TView">Type of the view.</typeparam>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        /// <remarks>
        /// No navigation parameters specified, thus defaults to a scoped
        /// navigation target and message window messages.
        /// </remarks>
        bool RequestNavigate<TView>()
            where TView : FrameworkElement;

        /// <summary>
        /// Requests Navigation to a registered view based on type.
        /// </summary>
        /// <typeparam name="TView">Type of the view.</typeparam>
        /// <param name="parameters">navigation parameters.</param>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        /// <remarks>
        /// Scoped navigation target and message window messages.
        /// </remarks>
        bool RequestNavigate<TView>(NavigationParameters parameters)
            where TView : FrameworkElement;

        /// <summary>
        /// Requests Navigation to a registered view based on its registration name.
        /// </summary>
        /// <param name="viewRegistrationName">Name of the view registration.</param>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        [Obsolete]
        bool RequestNavigate(string viewRegistrationName);
        

        /// <summary>
        /// Requests Navigation to a registered view based on its registration name.
        /// </summary>
        /// <param name="viewRegistrationName">Name of the view registration.</param>
        /// <param name="parameters">navigation parameters.</param>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        [Obsolete]
        bool RequestNavigate(string viewRegistrationName, NavigationParameters parameters);

        /// <summary>
        /// Requests Navigation to a registered view based on type.
        /// </summary>
        /// <param name="viewType">Type of the view.</param>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        /// <remarks>
        /// No navigation parameters specified, thus defaults to a scoped
        /// navigation target and message window messages.
        /// </remarks>
        bool RequestNavigate(System.Type viewType);


        /// <summary>
        /// Requests Navigation to a registered view based on type.
        /// </summary>
        /// <param name="viewType">Type of the view.</param>
        /// <param name="navigationParameters">the navigation parameters</param>
        /// <returns>True, if the navigation request succeeded, otherwise false.</returns>
        /// <remarks>
        /// Scoped navigation target and message window messages.
        /// </remarks>
        bool RequestNavigate(System.Type viewType, NavigationParameters navigationParameters);
        #endregion?

        #region message window specific types/messages

        /// <summary>
        /// Tries to navigates back to the previous view.
        /// </summary>
        /// <returns>True, if back navigation was successful, otherwise false.</returns>
        /// <remarks>
        /// Back navigation equals to global journal back navigation and message
        /// window messages are returned.
        /// </remarks>
        bool GoBack();

        /// <summary>
        /// Checks whether back navigation is enabled, i.e.
        /// one can navigate back to the previous view.
        /// </summary>
        /// <returns>True, if back navigation is possible in the target
        /// message level window, otherwise false.</returns>
        /// <remarks>
        /// For the message level window messages.
        /// </remarks>
        bool CanGoBack();
        #endregion?

        /// <summary>
        /// Enumerator over all active view modeled objects.
        /// </summary>
        /// <returns>Enumerator over all active view modeled objects.</returns>
        IEnumerable<object> GetActiveViews();
    }
}
