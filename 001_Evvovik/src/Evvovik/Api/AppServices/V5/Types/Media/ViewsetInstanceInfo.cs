namespace Evvovik.Api.AppServices.V5.Types.Media
{
  /// <summary>
  /// Layout of one viewset instance: its descriptor, size and view boxes. Properties hold whatever
  /// callers set; none are checked here.
  /// </summary>
  public class ViewsetInstanceInfo
  {
    /// <summary>
    /// Gets or sets the descriptor info.
    /// </summary>
    public DescriptorInfo DescriptorInfo { get; set; }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    public double Width { get; set; }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    public double Height { get; set; }

    /// <summary>
    /// Gets or sets the viewboxes.
    /// </summary>
    public ViewboxInstanceInfo[] Viewboxes { get; set; }
  }
}
