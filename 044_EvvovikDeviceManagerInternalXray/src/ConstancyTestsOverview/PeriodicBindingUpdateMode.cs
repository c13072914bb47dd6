namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview
{
    /// <summary>
    /// Chooses which direction the periodic refresh pushes a binding in
    /// PeriodicBindingUpdateBehavior.
    /// </summary>
    public enum PeriodicBindingUpdateMode
    {
        /// <summary>
        /// Updates the the binding target of the UI. For example for timestamps, like 'XX minutes ago', the time shall be updated periodically.
        /// </summary>
        UpdateTarget,

        /// <summary>
        /// Updates the the binding source periodically. For example if the source is changed from outside by a trigger and the UI needs to be updated in the specified interval.
        /// </summary>
        UpdateSource
    }
}
