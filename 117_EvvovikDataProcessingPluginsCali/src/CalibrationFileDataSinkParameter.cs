using Evvovik.Acquisition.Common.Defines;
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.CalibrationFileDataSink
{
    /// <summary>
    /// Parameter Class for the CalibrationFileDataSink DPComponent
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class CalibrationFileDataSinkParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationFileDataSinkParameter" /> class.
        /// </summary>
        public CalibrationFileDataSinkParameter()
        {
            // These defaults apply to any value not given in the XML.
            MainType = CALIB_MAIN_TYPE.CALIB_TYPE_USER_DATA;
            SubType = (CALIB_SUB_TYPE)65101;
            CalibFileVersion = "1.0";
            // The default is memory-only, so files are written only when the configuration turns
            // this off.
            MemoryOnly = true;
            // A relative path; Initialize combines it with the chain's base directory.
            TargetDir = @"Cali";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationFileDataSinkParameter" /> class.
        /// </summary>
        /// <param name="mainType">Type of the main.</param>
        /// <param name="subType">Type of the sub.</param>
        public CalibrationFileDataSinkParameter(CALIB_MAIN_TYPE mainType, CALIB_SUB_TYPE subType)
            : this()
        {
            MainType = mainType;
            SubType = subType;
        }

        /// <summary>
        /// Gets or sets the calib file version.
        /// </summary>
        public string CalibFileVersion { get; set; }
        /// <summary>
        /// Gets or sets the type of the main.
        /// </summary>
        public CALIB_MAIN_TYPE MainType { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [memory only].
        /// </summary>
        public bool MemoryOnly { get; set; }
        /// <summary>
        /// Gets or sets the type of the sub.
        /// </summary>
        public CALIB_SUB_TYPE SubType { get; set; }
        /// <summary>
        /// Gets or sets the target directory.
        /// </summary>
        public string TargetDir { get; set; }
    }
}
