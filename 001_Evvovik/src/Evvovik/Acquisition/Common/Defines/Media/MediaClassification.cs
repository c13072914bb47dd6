using System;

namespace Evvovik.Acquisition.Common.Defines.Media
{
  /// <summary>
  /// Members after Void are implicitly numbered in declaration order and the DICOM comments give
  /// each one's index, so inserting a member breaks that mapping. Each comment holds a DCM code
  /// and, for some, a LOINC code; only the first sixteen members carry codes. Void is 0, so a
  /// default value classifies the media as Void.
  /// </summary>
  public enum MediaClassification
  {
    /// <summary>
    /// All DICOM indication values are per DICOM IHE IOCM Extraoral X-Ray (TF-3) (Figure 4.2.1-1)
    /// </summary>
    /// <remarks>
    /// Accepted LOINC indication codes are per http://loinc.org/document-ontology/standards-and-semantic-interoperability/. Last accessed 2017-10-02.
    /// Note, replace _ (underscore) with . (dot) for DICOM indications codings!
    /// </remarks>
    Void                           =  0, // DICOM: // 0 | DCM | 113015 | Void: LOINC: http://loinc.org/72190-8 |/// ExtraoralXRay delegates indication to AcqSrvUtils.CalculateIndication ????
    ExtraoralXRay,                       // DICOM: // 1 | DCM | 113002 | Panoramic X-ray |/// ExtraoralXRay delegates indication to AcqSrvUtils.CalculateIndication ????
    ExtraoralXRayOPG,                    // DICOM: // 2 | DCM | 111813 | Orthopantogram Tomogram (OPT) |/// Extraoral X-Ray OPG image or sequence
    ExtraoralXRayCeph,                   // DICOM: // 3 | DCM | 130124 | Cephalometric X-Ray | LOINC: http://loinc.org/24645-4 |/// ExtraoralXRay delegates indication to AcqSrvUtils.CalculateIndication ????
    ExtraoralXRayCephLateral,            // DICOM: // 4 | DCM | 111816 | Lateral cephalogram | LOINC: http://loinc.org/24646-2 |/// Extraoral X-Ray Cephalogram image or sequence (lateral left or right)
    ExtraoralXRayCephAP,                 // DICOM: // 5 | DCM | 111815 | Anterior-Posterior (AP) cephalogram | LOINC: http://loinc.org/24643-9 |/// Extraoral X-Ray Cephalogram image or sequence (anterior-posterior)
    ExtraoralXRayCephPA,                 // DICOM: // 6 | DCM | 111814 | Posterior-Anterior (PA) cephalogram | LOINC: http://loinc.org/24644-7 | Extraoral X-Ray Cephalogram image or sequence (posterior-anterior)
    ExtraoralXRayTransversal,            // DICOM: // 7 | DCM | 113051 | Transverse imaging - generic |/// OR: note: this is not clearly described in LOINC codes
    ExtraoralXRayLongitudinal,           // DICOM: // 8 | DCM | 113052 | Longitudinal imaging - generic |/// OR: note: this is not clearly described in LOINC codes
    ExtraoralXRayAxial,                  // DICOM: // 9 | DCM | 113054 | Axial imaging- generic |/// OR: note: this is not clearly described  in LOINC codes
    ExtraoralXRayCoronal,                // DICOM://10 | DCM | 113053 | Coronal imaging - generic | LOINC: http://loinc.org/30893-9 |/// Extraoral X-Ray image or sequence (should this be called 'Axial'? = actually it is called axial in 'LOINC' naming)
    ExtraoralXRaySaggital,               // DICOM://11 | DCM | 113055 | Sagittal imaging - generic |/// OR: note: this is not clearly described by LOINC code
    ExtraoralXRayBitewing,               // DICOM://12 | DCM | 111803 | Bitewing |/// Extraoral X-Ray image or sequence --- Questionable, not possible to check media capabilities (3D or not?) AND also incorrect, see more comments at  case ExtraoralXRayVolume
    ExtraoralXRayTMJ,                    // DICOM://13 | DCM | 130121 | Transcranial Jaws, Indirect Projection (TMJ) |/// Extraoral X-Ray image or sequence
    ExtraoralXRaySinus,                  // DICOM://14 | DCM | 111812 | Paranansal Sinuses |/// Extraoral X-Ray image or sequence
    ExtraoralXRayVolume,                 // DICOM://15 | DCM | 113091 | 3D |/// Extraoral X-Ray image or sequence --- Questionable, since 'IndicationCode' is a factual indicator of the 'organ structure' and has little to do with 3,4 or 5 Dimensions neither with the media properties. IndicationValue is already a solid indicator of 3D / 3DSlice (via the codes at the third parameter list)
    /// <summary>
    /// From here on members carry no DICOM code in the comments, so any indication for them has to
    /// come from elsewhere.
    /// </summary>
    ExtraoralMRVolume,
    ExtraoralPhoto,
    ExtraoralPhotoStatus,
    ExtraoralVideo,
    IntraoralXRay,
    IntraoralXRayStatus,
    IntraoralXRayBitewing,
    IntraoralXRayEndoSequence,
    IntraoralPhoto,
    IntraoralPhotoStatus,
    IntraoralVideo,
    Photo,
    AcceptanceTest,
    ConstancyTest,
    Service,
    Planning,
  }
}
