using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Warning! Serialization has been copied in AcquisitionUtils.CopyDINResult() because its not trivial to make this object serializable, since some referenced Params and ROIs can't be serialized
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    [XmlInclude(typeof(QualityCheckDIN6868Result))]
    public class QualityCheckDIN6868RecoResult : QualityCheck3DResult
    {
        public override string OrderResultType
        {
            get
            {
                // This string differs from the class name; keep it unchanged, since matching code
                // may depend on it.
                return "QualityCheckDIN68161RecoResult";
            }
        }

        public uint CheckProjImageNo { get; set; }
        public float SlicePosX { get; set; }
        public float SlicePosY { get; set; }
        public float SlicePosZ { get; set; }

        /// <summary>
        /// Excluded from both binary and XML serialization, so a deserialized object does not hold
        /// the ROI sets the constructor fills.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public QualityCheck3D_ROIDefinitions ROIs_8x8;

        [NonSerialized]
        [XmlIgnore]
        public QualityCheck3D_ROIDefinitions ROIs_11x10;


        /// <summary>
        /// Slice position in z for the homogeneity ROIs
        /// </summary>
        public float SlicePosZHomogeneity { get; set; }
        public ParamBaseClass DoseReproducibilityQualityParam { get; set; }

        /// <summary>
        /// XmlSerializer calls ShouldSerialize&lt;Name&gt; to decide whether to write the property;
        /// a Param with a null Value is left out. A null Param throws here.
        /// </summary>
        public bool ShouldSerializeDoseReproducibilityQualityParam()
        {
            return DoseReproducibilityQualityParam.Value != null;
        }
        /// <summary>
        /// Distance between Detector and x-ray tube (Focus) in mm
        /// </summary>
        public float FocusDetectorDistanceMM { get; set; }
        /// <summary>
        /// Distance between rotation center ("IsoCenter") and x-ray tube (Focus) in mm
        /// </summary>
        public float FocusRotationCenterDistance { get; set; }

        /// <summary>
        /// TWT084: Distance in mm between the middle x-ray of the central ray and the middle of each detector width
        /// </summary>
        public float RadiatedDetectorWidthMM { get; set; }

        public ParamBaseClass IsoCenterDoseQualityParam { get; set; }

        public bool ShouldSerializeIsoCenterDoseQualityParam()
        {
            return IsoCenterDoseQualityParam.Value != null;
        }

        public ParamBaseClass SpatialResolutionQualityParam { get; set; }

        public List<float> MTFCurve { get; set; }
        public List<float> MTFFrequencies { get; set; }
        /// <summary>
        /// NOTE: IPhoneDirect only transfers the last array and the name. Values will be 0.
        /// </summary>
        public ParamBaseClass MTF10QualityParam { get; set; }

        public float MTF50 { get; set; }

        public float CNR { get; set; }

        public ParamBaseClass QualityIndicatorQualityParam { get; set; }
        
        public ParamBaseClass HomogeneityQualityParam { get; set; }

        /// <summary>
        /// Inspection Z positions (in mm coordinates system)
        /// </summary>
        public float[] AxialSlices_Inspection_zPosMM { get; set; }//Whether it's better to alwasys define it in VolumeCoord in the future or use MMCoord (but the VulnePosMM is already var and depends on the version)

        public ParamBaseClass DoseConstancyQualityParam { get; set; }   //related constancy checks
        public bool ShouldSerializeDoseConstancyQualityParam()
        {
            return DoseConstancyQualityParam.Value != null;
        }

        public ParamBaseClass MTF50ConstancyQualityParam { get; set; }

        public bool ShouldSerializeMTF50ConstancyQualityParam()
        {
            return MTF50ConstancyQualityParam.Value != null;
        }

        public ParamBaseClass CNRConstancyQualityParam { get; set; }
        public bool ShouldSerializeCNRConstancyQualityParam()
        {
            return CNRConstancyQualityParam.Value != null;
        }

        /// <summary>
        /// Keys are property names read through reflection in GetResultString; a wanted property
        /// missing here throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, string> DisplayNameOfProperty = new Dictionary<string, string> {
            { "MTF10QualityParam", "MTF10" }, 
            { "MTF50", "MTF50"},
            { "CNR", "CNR"},
            { "SpatialResolutionQualityParam", "spatial resolution"},
            { "QualityIndicatorQualityParam", "acceptance indicator"},
            { "HomogeneityQualityParam", "homogeneity"},
            { "IsoCenterDoseQualityParam", "iso center dose"},
            { "MTF50ConstancyQualityParam", "MTF50" },
            { "CNRConstancyQualityParam","CNR"}
        };

        /// <summary>
        ///  NOTE: All Params imediatelty after v11 deserialization are null-pointer, because we initialize the in the FOR script to null
        ///  However, they can be transferred to this Result as 'pure' values (e.g. with 'Values'-Prefix)
        ///  We could map null to DEFAULT but then it's not clear whether the property is NULL (which should be) and null would actually be valid
        ///  Also this constructor is used in "InspectionByEvvovik3DMapper" since we don't transfer the Param references to the Mapper
        /// </summary>
        public QualityCheckDIN6868RecoResult()
        {

            // Each Param is created empty, so the ShouldSerialize methods and reflection code do
            // not find null by default.
            DoseReproducibilityQualityParam = new ParamBaseClass();
            IsoCenterDoseQualityParam = new ParamBaseClass();
            SpatialResolutionQualityParam = new ParamBaseClass();
            MTF10QualityParam = new ParamBaseClass();
            QualityIndicatorQualityParam = new ParamBaseClass();
            HomogeneityQualityParam = new ParamBaseClass();

            ROIs_8x8 = new QualityCheck3D_ROIDefinitions
            {
                Spatial_ROI1 = new RoiBaseClass(),
                Spatial_ROI2 = new RoiBaseClass(),
                MTF_ROI1 = new RoiBaseClass(),
                MTF_ROI2 = new RoiBaseClass(),
                CNR_ROI1 = new RoiBaseClass(),
                CNR_ROI2 = new RoiBaseClass(),
                Homogeneity_ROICenter = new RoiBaseClass(),
                Homogeneity_ROIUp = new RoiBaseClass(),
                Homogeneity_ROIDown = new RoiBaseClass(),
                Homogeneity_ROILeft = new RoiBaseClass(),
                Homogeneity_ROIRight = new RoiBaseClass(),
            };
            ROIs_11x10 = new QualityCheck3D_ROIDefinitions
            {
                Spatial_ROI1 = new RoiBaseClass(),
                Spatial_ROI2 = new RoiBaseClass(),
                MTF_ROI1 = new RoiBaseClass(),
                MTF_ROI2 = new RoiBaseClass(),
                CNR_ROI1 = new RoiBaseClass(),
                CNR_ROI2 = new RoiBaseClass(),
                Homogeneity_ROICenter = new RoiBaseClass(),
                Homogeneity_ROIUp = new RoiBaseClass(),
                Homogeneity_ROIDown = new RoiBaseClass(),
                Homogeneity_ROILeft = new RoiBaseClass(),
                Homogeneity_ROIRight = new RoiBaseClass(),
            };

            // One-element array, so the default z position is 0.
            AxialSlices_Inspection_zPosMM = new float[1];

            DoseConstancyQualityParam = new ParamBaseClass();
            MTF50ConstancyQualityParam = new ParamBaseClass();
            CNRConstancyQualityParam = new ParamBaseClass();
        }

        /// <summary>
        /// Shallow copy: Params, lists and the array are shared with copyFrom; the ROI sets are not
        /// copied and stay default (null ROIs).
        /// </summary>
        public QualityCheckDIN6868RecoResult(QualityCheckDIN6868RecoResult copyFrom)
        {
            if (copyFrom == null) throw new ArgumentNullException("copyFrom");
            AxialSlices_Inspection_zPosMM = copyFrom.AxialSlices_Inspection_zPosMM;
            CheckProjImageNo = copyFrom.CheckProjImageNo;
            CNR = copyFrom.CNR;
            CNRConstancyQualityParam = copyFrom.CNRConstancyQualityParam;
            DoseConstancyQualityParam = copyFrom.DoseConstancyQualityParam;
            DoseReproducibilityQualityParam = copyFrom.DoseReproducibilityQualityParam;
            FocusDetectorDistanceMM = copyFrom.FocusDetectorDistanceMM;
            FocusRotationCenterDistance = copyFrom.FocusRotationCenterDistance;
            HomogeneityQualityParam = copyFrom.HomogeneityQualityParam;
            IsoCenterDoseQualityParam = copyFrom.IsoCenterDoseQualityParam;
            MTF10QualityParam = copyFrom.MTF10QualityParam;
            MTF50 = copyFrom.MTF50;
            MTF50ConstancyQualityParam = copyFrom.MTF50ConstancyQualityParam;
            MTFCurve = copyFrom.MTFCurve;
            MTFFrequencies = copyFrom.MTFFrequencies;
            QualityIndicatorQualityParam = copyFrom.QualityIndicatorQualityParam;
            RadiatedDetectorWidthMM = copyFrom.RadiatedDetectorWidthMM;
            SlicePosX = copyFrom.SlicePosX;
            SlicePosY = copyFrom.SlicePosY;
            SlicePosZ = copyFrom.SlicePosZ;
            SlicePosZHomogeneity = copyFrom.SlicePosZHomogeneity;
            SpatialResolutionQualityParam = copyFrom.SpatialResolutionQualityParam;
        }

        /// <summary>
        /// Gets the result data (whether or not the test was passed) in a human readable form for the user. To be saved in the order protocol.
        /// </summary>
        /// <param name="wantedProperties">Which results are to be included</param>
        /// <returns></returns>
        private string GetResultString(string[] wantedProperties)
        {
            // List of params that have a non-zero reference that must be written separately
            List<string> paramsWithNonZeroReference = new List<string> { "MTF50ConstancyQualityParam", "CNRConstancyQualityParam" }; // MTF10 might also have to be written separately, but since it might not be present in every system, this isn't done here for now

            string resultString = "";
            foreach (string wantedProp in wantedProperties)
            {
                // Names must match public properties exactly; an unknown name makes propInfo null
                // and the access below throws.
                PropertyInfo propInfo = GetType().GetProperty(wantedProp);
                if (propInfo.PropertyType == typeof(ParamBaseClass))
                {
                    string propNameString = DisplayNameOfProperty[wantedProp];
                    ParamBaseClass param = propInfo.GetValue(this, null) as ParamBaseClass;
                    // Value and Passed look nullable; with a value, .Value prints the bare number,
                    // else the nullables print as empty text.
                    if (param.Value != null)
                    {
                        resultString = resultString + string.Format("Result {0}: {1}\n", propNameString, param.Passed.Value);
                        resultString = resultString + string.Format("{0} value: {1}\n", propNameString, param.Value.Value);
                    }
                    else
                    {
                        resultString = resultString + string.Format("Result {0}: {1}\n", propNameString, param.Passed);
                        resultString = resultString + string.Format("{0} value: {1}\n", propNameString, param.Value);
                    }
                    if (paramsWithNonZeroReference.Contains(wantedProp))
                    {
                        resultString = resultString + string.Format("- Reference value: {0}\n", param.Reference);
                    }
                    // Range is Reference scaled by percent tolerances and rounded with
                    // invariant-like "en" formatting, e.g. Reference 2.0, Lower 10, Upper 5,
                    // Precision 2 gives "1.8 - 2.1".
                    resultString = resultString + string.Format("- Tolerance range: {0} - {1}\n", Math.Round(param.Reference * (1d - param.LowerTolerance / 100d), param.Precision).ToString(CultureInfo.CreateSpecificCulture("en")), Math.Round(param.Reference * (1d + param.UpperTolerance / 100d), param.Precision).ToString(CultureInfo.CreateSpecificCulture("en")));
                    resultString += "\n";
                }
                else
                {
                    // Non-Param properties print with two decimals, e.g. MTF50 0.456 gives "MTF50
                    // Value: 0.46".
                    resultString = resultString + string.Format("{0} Value: {1:0.00}\n", wantedProp, propInfo.GetValue(this, null));
                    resultString += "\n";
                }
            }
            return resultString;
        }


        /// <summary>
        /// For acceptance test
        /// </summary>
        /// <returns>Human readable result string</returns>
        public string GetResultStringAcceptance()
        {
            string[] wantedProps = { "MTF10QualityParam", "MTF50", "CNR", "SpatialResolutionQualityParam", "QualityIndicatorQualityParam", "HomogeneityQualityParam", "IsoCenterDoseQualityParam" };
            return GetResultString(wantedProps);
        }

        /// <summary>
        /// For annual constancy test
        /// </summary>
        /// <returns>Human readable string</returns>
        public string GetResultStringConstancyAnnual()
        {
            string[] wantedProps = { "MTF10QualityParam", "MTF50ConstancyQualityParam", "CNRConstancyQualityParam", "HomogeneityQualityParam", "IsoCenterDoseQualityParam" };
            return GetResultString(wantedProps);
        }
        
        /// <summary>
        /// For monthly constancy test
        /// </summary>
        /// <returns>Human readable string</returns>
        public string GetResultStringConstancyMonthly()
        {
            string[] wantedProps = { "MTF10QualityParam", "MTF50ConstancyQualityParam", "CNRConstancyQualityParam", "HomogeneityQualityParam" };
            return GetResultString(wantedProps);
        }
        /// <summary>
        /// Iterates all Params in object and checks Passed if it has a value. If one is false, the function returns false.
        /// </summary>
        /// <returns></returns>
        public bool AllPerformedTestsArePassed()
        {
            // Reflection covers only properties, so derived public fields are not checked.
            var paramProperties = GetType().GetProperties(); //Gets all properties of this object

            foreach (var prop in paramProperties)
            {
                if (prop.PropertyType == typeof(ParamBaseClass) && prop.CanRead)
                {
                    ParamBaseClass param = prop.GetValue(this, null) as ParamBaseClass;

                    if (param != null && param.Passed != null)
                    {
                        if(!(bool)param.Passed)
                            return false;
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Its extra members are public fields, and the copy constructor does not copy them.
    /// </summary>
    public class QualityCheckDIN6868Result : QualityCheckDIN6868RecoResult
    {
        /// <summary>
        /// The DoseD value (first measurement of sum) for acceptance
        /// </summary>
        public double DoseMeasurementAcceptance1;

        /// <summary>
        /// The DoseD value (second measurement of sum) for acceptance
        /// </summary>
        public double DoseMeasurementAcceptance2;

        /// <summary>
        /// The DoseD value (third measurement of sum) for acceptance
        /// </summary>
        public double DoseMeasurementAcceptance3;

        /// <summary>
        /// The DoseD value for constancy (monthly and yearly slice)
        /// </summary>
        public double DoseMeasurementConstancy;

        /// <summary>
        /// Test Body artefact was noticed
        /// </summary>
        public bool ArtefactVisible;

        /// <summary>
        /// Diaphragm was viible in the QC projection image
        /// </summary>
        public bool DiaphragmEdgeVisible;

        /// <summary>
        /// Serial number of test body (should take it from service software in the beginning)
        /// </summary>
        public string SerialNoTestBody;

        /// <summary>
        /// Determines whether the diaphragm settings had been checked before constancy mode
        /// </summary>
        public bool DiaphragmControlChecked;

        /// <summary>
        /// Determines if the performed test is a monthly constancy test (really necessary when serialized?)
        /// </summary>
        public bool IsMonthlyConstancyTest;

        /// <summary>
        /// Determines if the performed test is a yearly constancy test (really necessary when serialized?)
        /// </summary>
        public bool IsYearlyConstancyTest;

        public QualityCheckDIN6868Result()
        {
            
        }

        public QualityCheckDIN6868Result(QualityCheckDIN6868RecoResult copyFrom) : base(copyFrom)
        {
        
        }
    }
}
