namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    using System.ComponentModel;

    /// <summary>
    /// Defines a view, whose associated view model
    /// can control what to do on requests to dismiss
    /// a modal dialog view.
    /// </summary>
    public interface IModalDialog : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the modal dialog result.
        /// </summary>
        ModalDialogResult ModalDialogResult { get; set; }
    }
}
