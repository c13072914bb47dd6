namespace Evvovik.Api.AppServices.V5.Types.Media
{
  /// <summary>
  /// Template form of a viewset, with the same shape as the instance type but holding template view
  /// boxes instead.
  /// </summary>
  public class ViewsetTemplateInfo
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
    public ViewboxTemplateInfo[] Viewboxes { get; set; }
  }
}
