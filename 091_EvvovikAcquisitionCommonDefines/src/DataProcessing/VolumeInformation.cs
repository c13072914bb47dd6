using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.DataProcessing
{
  /// <summary>
  /// Contains the parameters for volume generation
  /// </summary>
  /// <remarks>This structure hold the parameters for voulume recontruction in the device
  /// like OutputFormat, DicomMode, BaseName</remarks>
  public struct VolumeInformation
  {
    /// <summary>
    /// Set the volume format for volume creation algorithm
    /// </summary>
    [XmlElement(ElementName = "OutputFormat")]
    public VolumeFormat OutputFormat;

    /// <summary>
    /// Set the artefact reduction mode for volume creation algorithm
    /// </summary>
    [XmlArray("ArtefactReductionMode")]
    [XmlArrayItem("ArtefactReductionMode")]
    public List<ArtefactReductionMode> ArtefactReductionMode;

    /// <summary>
    /// Set the 45° rotation of the volume
    /// </summary>
    [XmlElement(ElementName = "Rotate45")]
    public bool Rotate45;

    /// <summary>
    /// This is a struct, so copies are independent for the value fields, but the two lists are
    /// shared by reference between copies.
    /// </summary>
    private DicomMode _createDicom;
    /// <summary>
    /// Set to true for creation of DICOM files
    /// </summary>
    [XmlElement(ElementName = "CreateDICOM")]
    public DicomMode CreateDICOM { get { return _createDicom; } set { _createDicom = value; } }

    /// <summary>
    /// BaseName
    /// </summary>
    [XmlElement(ElementName = "BaseName")]
    public string BaseName;

    /// <summary>
    /// The list of slices (DICOM)
    /// </summary>
    [XmlArray("SliceDefinitions")]
    [XmlArrayItem("SliceDefinition")]
    public List<SliceDefinition> SliceDefinitions;
  }
}
