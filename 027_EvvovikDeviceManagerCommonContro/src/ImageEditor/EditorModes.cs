namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    /// <summary>
    /// Whether the <see cref="ImageEditor"/> shows its image alone or beside the comparison image.
    /// </summary>
    public enum EditorModes
    {
        Single,
        Comparison
    }
}
