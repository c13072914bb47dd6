namespace Evvovik.DeviceManager.SingleInstance
{
    /// <summary>
    /// Window message ids passed to NativeMethods.MessageHandler.
    /// </summary>
    public enum WM
    {
        NULL = 0x0000
    }
}
