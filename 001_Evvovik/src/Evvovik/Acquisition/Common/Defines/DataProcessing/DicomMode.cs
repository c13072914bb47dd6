using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// MultiPart has no explicit value and so follows SingleFile as 5; inserting a member before it
  /// would renumber it.
  /// </summary>
  public enum DicomMode
  {
    Default = 0, // Use DataProcessor.Default.xml to determine state on-the-fly
    On = 1,
    Off = 2,
    DICOMDIR = 3,  // Create a set of series together with a DICOMDIR on each slice / volume; for use with PACS that require a dicomdir with their Media  
    SingleFile = 4 // Create a single DICOM file for each slice / volume; for use with internal PACS and direct DICOM view in SidexisPM
    ,MultiPart    // Create a set of multi-part DICOM files for internal PACS
  }
}
