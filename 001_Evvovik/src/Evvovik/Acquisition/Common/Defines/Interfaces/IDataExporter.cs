using Evvovik.Acquisition.Common.Defines.Order;

namespace Evvovik.Acquisition.Common.Defines.Interfaces
{
  /// <summary>
  /// IsInitialized is settable by callers, so it reflects whatever the last writer set, not
  /// necessarily a completed Initialize.
  /// </summary>
  public interface IDataExporter
  {
    bool IsInitialized { get; set; }
    /// <summary>
    /// Initialize the Exporter
    /// </summary>
    void Initialize( AcqSrvOrder order );

    /// <summary>
    /// Clear all cached data
    /// </summary>
    void ClearAll();

    /// <summary>
    /// Add an object to the export kernel
    /// </summary>
    /// <param name="data">Data to add to export kernel</param>
    void AddData( object data );

    /// <summary>
    /// Do the actual export of the object stored in the Exporter kernel
    /// </summary>
    void ExportData();
  }
}
