namespace Evvovik.DeviceManager.API.V1.Common.Interactivity
{
    /// <summary>
    /// describes, how a modal dialog was closed
    /// </summary>
    public enum ModalDialogResult
    {
        /// <summary>
        /// no result is known
        /// </summary>
        Unknown,

        /// <summary>
        /// (OK/Yes)
        /// </summary>
        Ok,

        /// <summary>
        /// (No)
        /// </summary>
        No,

        /// <summary>
        /// (Cancel)
        /// </summary>
        Cancel,

        Yes
    }
}
