/*
 * Defines the image operations as an enum and holds one operation with its named parameters in an
 * XML-serializable form. The parameter class turns every value into an invariant-culture string
 * and records its runtime type name, so a filter can be stored as text. GetParameter reverses that
 * step and converts the text back into a typed value. The static factories return preset parameter
 * lists for Gaussian, bilateral, anisotropic Gaussian, salt-and-pepper and focus-deblur filtering.
 */
namespace Evvovik.DataProcessing.Plugins.ImageFilterCorrector
{
    using Evvovik.Acquisition.Common.Defines;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <summary>
    /// Values after IDENTITY count up by one until the next explicit value, so inserting a member
    /// in the middle renumbers every member after it in that group.
    /// </summary>
    public enum FilterOperation
    {
        // ################ 0 - def_imageOP
        IDENTITY = 0,
        /// <summary>
        /// ROTATE90 through ORIGINALSIZE take the values 1 to 7.
        /// </summary>
        ROTATE90,
        ROTATE180,
        FLIPLEFTRIGHT,
        FLIPUPDOWN,
        TRANSPOSE,
        CUT,
        ORIGINALSIZE,
        // ################ power function fo imageOp
        POWER = (0x1 << 8) + 1,
        // ################ median 3x3
        MEDIANFILTER = (0x1 << 12) + 1,
        /// <summary>
        /// MEDIANFILTER is 4096 + 1 = 4097, so SALTPEPPER is 4098, EXTERNAL is 4107 and
        /// StdDevStatistics is 4113, one step per member.
        /// </summary>
        SALTPEPPER,
        GAUSSIAN,
        WIENER,
        MEDIANFILTER_1D_VERTICAL,
        MEDIANFILTER_1D_HORIZONTAL,
        BILATERAL_FILTER_SQUARE,
        BILATERAL_FILTER_ROUND,
        GAUSSIAN_ANISOTROP,
        FOCUS_DEBLUR,
        // ############## external command
        EXTERNAL,
        // ############## filters that ImageFilterCorrector applies through ApplyFiltering / AdaptiveUnsharpMask
        Laplacian,
        SobelHorizontal,
        SobelVertical,
        UnsharpMask,
        AdaptiveUnsharpMask,
        StdDevStatistics
    }

    /// <summary>
    /// Serialization Helpers for image filter commands.
    /// </summary>
    [Serializable()]
    public class ImageFilter
    {
        #region serialized members

        /// <summary>
        /// The operation is written as an attribute of the filter element.
        /// </summary>
        [XmlAttribute]
        public FilterOperation Operation { get; set; }

        /// <summary>
        /// Each parameter becomes its own "Parameter" child element directly under the filter, with
        /// no wrapping array element.
        /// </summary>
        [XmlElement("Parameter", Form = XmlSchemaForm.Unqualified)]
        public ImageFilterOperationParameter[] Parameter { get; set; }

        #endregion serialized members

        /// <summary>
        /// Passing no parameters gives an empty array, not null, so GetParameter finds no keys and
        /// returns the default.
        /// </summary>
        public ImageFilter(FilterOperation filtop, params ImageFilterOperationParameter[] filtOpParameter)
        {
            this.Operation = filtop;
            this.Parameter = filtOpParameter;
        }

        /// <summary>
        /// A filter built without arguments is an IDENTITY step with a null parameter array, and
        /// GetParameter handles the null array by returning the default.
        /// </summary>
        private ImageFilter()
        {
            this.Operation = FilterOperation.IDENTITY;
            this.Parameter = null;
        }

        /// <summary>
        /// Prepare low dose oriented filter parameters
        /// </summary>
        /// <returns>Recommended Gaussian parameters for low dose imaging</returns>
        public static ImageFilter CreateLowDoseGaussian(P2K_EO_FCTID_TYPE volArea)
        {
            // Sigma depends on the area. EO_TUBE_HIGH_1 gets 1.1, and every other value gets 1.0.
            var result = new ImageFilter(FilterOperation.GAUSSIAN);
            var imFiltOperParams = new List<ImageFilterOperationParameter>();
            if (volArea == P2K_EO_FCTID_TYPE.EO_TUBE_HIGH_1)
            {
                // Stored as Value "1.1" with DataType "System.Single", so it has to be read back
                // with GetParameter<float>.
                imFiltOperParams.Add(new ImageFilterOperationParameter("Sigma", (float)1.1));
            }
            else
            {
                imFiltOperParams.Add(new ImageFilterOperationParameter("Sigma", (float)1.0));
            }
            // An int literal, so it is stored with DataType "System.Int32" and must be read back
            // as int.
            imFiltOperParams.Add(new ImageFilterOperationParameter("FilterSize", 5));
            // A bool is not IFormattable, so the else branch stores "True" with DataType
            // "System.Boolean".
            imFiltOperParams.Add(new ImageFilterOperationParameter("DoAnscombe", true));
            imFiltOperParams.Add(new ImageFilterOperationParameter("AttenuationThreshold", (float)65500.0));

            result.Parameter = imFiltOperParams.ToArray();
            return result;
        }

        /// <summary>
        /// Prepare low dose oriented filter parameters
        /// </summary>
        /// <returns>Recommended Bilateral filter parameters for low dose imaging</returns>
        public static ImageFilter CreateLowDoseBilateral(P2K_EO_FCTID_TYPE volArea)
        {
            // The filter size, Anscombe flag and attenuation threshold match the Gaussian preset,
            // and two sigmas are added, one spatial and one range.
            List<ImageFilterOperationParameter> imFiltOperParams = new List<ImageFilterOperationParameter>();
            imFiltOperParams.Add(new ImageFilterOperationParameter("FilterSize", 5));
            imFiltOperParams.Add(new ImageFilterOperationParameter("DoAnscombe", true));
            imFiltOperParams.Add(new ImageFilterOperationParameter("AttenuationThreshold", (float)65500.0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("SigmaSpatial", (float)1.0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("SigmaRange", (float)1.5));

            return new ImageFilter(FilterOperation.BILATERAL_FILTER_ROUND, imFiltOperParams.ToArray());
        }

        /// <summary>
        /// Prepare low dose oriented filter parameters
        /// </summary>
        /// <returns>Recommended AnisoGauss parameters for low dose imaging</returns>
        public static ImageFilter CreateLowDoseAnisoGauss(P2K_EO_FCTID_TYPE volArea)
        {
            var imFiltOperParams = new List<ImageFilterOperationParameter>();
            // The U and V axes get different kernel sizes and sigmas (5 with 1.0, and 3 with 3.0).
            imFiltOperParams.Add(new ImageFilterOperationParameter("FilterSizeU", 5));
            imFiltOperParams.Add(new ImageFilterOperationParameter("SigmaU", (float)1.0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("FilterSizeV", 3));
            imFiltOperParams.Add(new ImageFilterOperationParameter("SigmaV", (float)3.0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("DoAnscombe", true));
            imFiltOperParams.Add(new ImageFilterOperationParameter("AttenuationThreshold", (float)65500.0));

            return new ImageFilter(FilterOperation.GAUSSIAN_ANISOTROP, imFiltOperParams.ToArray());
        }

        /// <summary>
        /// Prepare SaltPepper filter parameters
        /// </summary>
        /// <returns>Recommended filter parameters for SaltPepper imaging/</returns>
        public static ImageFilter CreateSaltPepper()
        {
            var result = new ImageFilter(FilterOperation.SALTPEPPER);
            var imFiltOperParams = new List<ImageFilterOperationParameter>();

            imFiltOperParams.Add(new ImageFilterOperationParameter("Threshold", (float)0.0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("FilterSize", 3));

            result.Parameter = imFiltOperParams.ToArray();

            return result;
        }

        public static ImageFilter CreateFocusDeblur()
        {
            var result = new ImageFilter(FilterOperation.FOCUS_DEBLUR);
            var imFiltOperParams = new List<ImageFilterOperationParameter>();

            // Float slopes, int kernel sizes, an int cutoff and an int iteration count. Each later
            // read must ask for the same type that was stored here.
            imFiltOperParams.Add(new ImageFilterOperationParameter("FwhmUSlope", (float)0.0251));
            imFiltOperParams.Add(new ImageFilterOperationParameter("FwhmVSlope", (float)0));
            imFiltOperParams.Add(new ImageFilterOperationParameter("KernelSizeU", 5));
            imFiltOperParams.Add(new ImageFilterOperationParameter("KernelSizeV", 5));
            imFiltOperParams.Add(new ImageFilterOperationParameter("CutOff", 140));
            imFiltOperParams.Add(new ImageFilterOperationParameter("Iterations", 1));

            result.Parameter = imFiltOperParams.ToArray();

            return result;
        }

        /// <summary>
        /// Keys match regardless of case, and the first match wins. The stored string is converted
        /// to the type named in DataType, then cast to T. For example, "Sigma" holding "1.1" as
        /// "System.Single" returns 1.1f for GetParameter&lt;float&gt;. GetParameter&lt;double&gt;
        /// throws instead, because a boxed float cannot be unboxed as double.
        /// </summary>
        public T GetParameter<T>(string key, T defaultValue)
        {
            if (Parameter != null)
            {
                foreach (var p in Parameter)
                {
                    if (string.Equals(p.Key, key, StringComparison.OrdinalIgnoreCase))
                    {
                        return (T)Convert.ChangeType(p.Value, Type.GetType(p.DataType), CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
            }

            // Used when the parameter array is null or no key matches.
            return defaultValue;
        }
    }

    /// <summary>
    /// The anonymous XML type keeps this class out of the schema as a separately named type.
    /// </summary>
    [System.Serializable()]
    [XmlType(AnonymousType = true)]
    public class ImageFilterOperationParameter
    {
        #region serialized members

        [XmlAttribute]
        public string DataType { get; set; }

        [XmlAttribute]
        public string Key { get; set; }

        [XmlAttribute]
        public string Value { get; set; }

        #endregion serialized members

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public ImageFilterOperationParameter(string key, object value)
        {
            // Numbers are IFormattable and are formatted with the invariant culture, so 1.1f is
            // stored as "1.1" and not "1,1". This keeps the later invariant-culture parse in
            // GetParameter correct on any machine.
            this.Key = key;
            if (value is IFormattable)
            {
                this.Value = (value as IFormattable).ToString(null, CultureInfo.InvariantCulture);
            }
            else
            {
                // A null value reaches this line and throws on ToString.
                this.Value = value.ToString();
            }
            // The full type name, such as "System.Int32", which Type.GetType resolves again for
            // core library types when GetParameter runs.
            this.DataType = value.GetType().ToString();
        }

        /// <summary>
        /// A parameter made without arguments has an empty key, a null value and the type
        /// "System.Object".
        /// </summary>
        private ImageFilterOperationParameter()
        {
            this.Key = string.Empty;
            this.Value = null;
            this.DataType = typeof(object).ToString();
        }
    }
}
