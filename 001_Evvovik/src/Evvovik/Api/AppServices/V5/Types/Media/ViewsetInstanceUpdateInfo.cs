namespace Evvovik.Api.AppServices.V5.Types.Media
{
  /// <summary>
  /// Changes applied to an existing viewset instance, carrying the flag for swapped images together
  /// with per-viewbox updates.
  /// </summary>
  public class ViewsetInstanceUpdateInfo
  {
    /// <summary>
    /// Gets or sets a value indicating whether [adapt anatomic regions of swapped images].
    /// </summary>
    /// <value><c>true</c> if [adapt anatomic regions of swapped images]; otherwise, <c>false</c>.</value>
    public bool AdaptAnatomicRegionsOfSwappedImages { get; set; }

    /// <summary>
    /// Gets or sets the viewboxes.
    /// </summary>
    public ViewboxInstanceUpdateInfo[] Viewboxes { get; set; }
  }
}
