namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System.Windows;

    using Evvovik.DeviceManager.API.V1.Common.Navigation;

    /// <summary>
    ///     Represents a dialog that can be active only once.
    ///     Therefore all other requests shall be ignored.
    /// </summary>
    public interface IDialogService
    {

        /// <summary>
        ///     Shows a modal dialog.
        /// </summary>
        ModalDialogResult ShowDialog<TView>()
           where TView : FrameworkElement;

        /// <summary>
        ///     Shows a modal dialog.
        /// </summary>
        ModalDialogResult ShowDialog<TView>(bool showCancel)
            where TView : FrameworkElement;

        /// <summary>
        ///     Shows a modal dialog.
        /// </summary>
        ModalDialogResult ShowDialog<TView>(NavigationParameters parameters)
           where TView : FrameworkElement;

        /// <summary>
        ///     Shows a modal dialog.
        /// </summary>
        ModalDialogResult ShowDialog<TView>(NavigationParameters parameters, bool showCancel)
           where TView : FrameworkElement;

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string caption);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <param name="icon">The icon to show on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons, DialogIcon icon);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <param name="icon">The icon to show on the dialog.</param>
        /// <param name="dialogDefaultButton">Default button on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string caption, DialogButton buttons, DialogIcon icon,
            DialogDefaultButton dialogDefaultButton);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="detailedMessage">A detailed message shown in an details area.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="detailedMessage">A detailed message shown in an details area.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
            DialogButton buttons);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="detailedMessage">A detailed message shown in an details area.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <param name="icon">The icon to show on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
            DialogButton buttons, DialogIcon icon);

        /// <summary>
        ///     Shows a default modal dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="detailedMessage">A detailed message shown in an details area.</param>
        /// <param name="caption">The caption of the dialog.</param>
        /// <param name="buttons">The buttons to show on the dialog.</param>
        /// <param name="icon">The icon to show on the dialog.</param>
        /// <param name="dialogDefaultButton">Default button on the dialog.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowDefaultDialog(string message, string detailedMessage, string caption,
            DialogButton buttons, DialogIcon icon,
            DialogDefaultButton dialogDefaultButton);

        /// <summary>
        ///     Shows an error dialog.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="detailedMessage">A detailed message shown in an details area.</param>
        /// <returns>One of the values of the <see cref="ModalDialogResult" /> enumeration.</returns>
        ModalDialogResult ShowErrorDialog(string message, string detailedMessage);
    }

    /// <summary>
    /// describes, what kind of buttons to show for a message box
    /// </summary>
    public enum DialogButton
    {
        /// <summary>
        /// (OK)
        /// </summary>
        Ok,

        /// <summary>
        /// (OK/Cancel)
        /// </summary>
        OkCancel,

        /// <summary>
        /// (Yes/No)
        /// </summary>
        YesNo,

        /// <summary>
        /// (Yes/No/Cancel)
        /// </summary>
        YesNoCancel,

        /// <summary>
        /// (Retry/Cancel)
        /// </summary>
        RetryCancel,
    }

    /// <summary>
    /// describes, what kind of icon to show for a message box
    /// </summary>
    public enum DialogIcon
    {
        /// <summary>
        /// no icon
        /// </summary>
        None,

        /// <summary>
        /// (?)
        /// </summary>
        Question,

        /// <summary>
        /// (Stop)
        /// </summary>
        Error,

        /// <summary>
        /// (!)
        /// </summary>
        Warning
    }

    /// <summary>
    /// defines the default button for a message box
    /// </summary>
    public enum DialogDefaultButton
    {
        /// <summary>
        /// the default button is the first button of the message box
        /// </summary>
        Button1,

        /// <summary>
        /// the default button is the second button of the message box
        /// </summary>
        Button2,

        /// <summary>
        /// the default button is the third button of the message box
        /// </summary>
        Button3
    }
}
