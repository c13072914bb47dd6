namespace Evvovik.ConfigCheck.Interfaces
{
  /// <summary>
  /// Interface of the ConfigCheckView.
  /// </summary>
  public interface IConfigCheckView
  {
    /// <summary>
    /// Sets the page devices.
    /// </summary>
    void SetPageDevices();

    /// <summary>
    /// Sets the page ready.
    /// </summary>
    void SetPageReady();

    /// <summary>
    /// Sets if the user can select the next step. 
    /// </summary>
    void SetCanSelectNextPage(bool select);

    /// <summary>
    /// Sets if the user can select the previous assistance step.
    /// </summary>
    void SetCanSelectPreviousPage(bool select);
  }
}
