/*
 * Holds the settings of a data sink that writes SIM-format images, serialized to XML under a
 * "Params" root. Frame count, storage mode and the 16-bit float flag are stored in a wrapped
 * writer-parameter object, while base name, target directory, memory-only flag, result type and
 * legacy projection flag are plain properties. The parameterized constructors start from the
 * defaults and then replace the writer object.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Media;
using static Evvovik.DataProcessing.Tools.SIMHandler.SIMWriter;
using Evvovik.DataProcessing.Base.Interfaces;
namespace Evvovik.DataProcessing.Plugins.SIMWriterDataSink
{
    [Serializable, XmlRoot(ElementName = "Params")]
    public class SIMWriterDataSinkParameter
    {
        #region constructors

        /// <summary>
        /// Defaults: memory-only, single-frame storage, one frame, full-precision output, and
        /// projection results.
        /// </summary>
        public SIMWriterDataSinkParameter()
        {
            TargetDir = string.Empty;
            ImageBaseName = string.Empty;
            MemoryOnly = true;
            _writerParam = new SIMWriterParameter()
                {StorageMode = ImageStorageMode.SINGLEFRAME, Use16BitFloat = false, FrameCount = 1};
            ResultType = DataObjectResultType.PROJECTION;
            LegacyProjectionMode = false;
        }

        /// <summary>
        /// Runs the default constructor first, then replaces the writer settings, so single-frame and one
        /// frame are overwritten while MemoryOnly stays true and TargetDir stays empty.
        /// </summary>
        public SIMWriterDataSinkParameter(int frameCount, DataObjectResultType resultType,
            ImageStorageMode storeMode = ImageStorageMode.MULTIFRAME)
            : this()
        {
            ResultType = resultType;
            // A new writer object replaces the default one, so Use16BitFloat is always false after
            // construction, whatever storage mode is passed.
            _writerParam = new SIMWriterParameter() {StorageMode = storeMode, Use16BitFloat = false, FrameCount = frameCount};
        }

        /// <summary>
        /// Same as the constructor above, but also sets ImageBaseName; TargetDir stays empty and
        /// MemoryOnly stays true, and storage defaults to MULTIFRAME when no mode is given.
        /// </summary>
        public SIMWriterDataSinkParameter(int frameCount, string basename, DataObjectResultType resultType,
            ImageStorageMode storeMode = ImageStorageMode.MULTIFRAME)
            : this()
        {
            ResultType = resultType;
            ImageBaseName = basename;
            _writerParam = new SIMWriterParameter() {StorageMode = storeMode, Use16BitFloat = false, FrameCount = frameCount};
        }
        #endregion

        /// <summary>
        /// Backing store for FrameCount, StorageMode and Use16BitFloat; those properties read and
        /// write its members instead of keeping their own fields.
        /// </summary>
        private SIMWriterParameter _writerParam;

        public int FrameCount
        {
            get
            {
                return _writerParam.FrameCount;
            }
            set
            {
                _writerParam.FrameCount = value;
            }
        }

        public string ImageBaseName { get; set; }

        public bool MemoryOnly { get; set; }

        public DataObjectResultType ResultType { get; set; }

        public ImageStorageMode StorageMode
        {
            get
            {
                return _writerParam.StorageMode;
            }
            set
            {
                // The ArgumentException is thrown before the assignment, so the previously stored
                // mode remains in place.
                if (value == ImageStorageMode.DICOMDIR)
                    throw new ArgumentException("DICOMDIR Mode not allowed for SIM Format Storage");
                _writerParam.StorageMode = value;
            }
        }

        public string TargetDir { get; set; }

        public bool Use16BitFloat
        {
            get
            {
                return _writerParam.Use16BitFloat;
            }
            set
            {
                _writerParam.Use16BitFloat = value;
            }
        }

        public bool LegacyProjectionMode { get; set; }

        /// <summary>
        /// Returns the field that holds the frame count, storage mode and float setting.
        /// </summary>
        public SIMWriterParameter GetWriterParam()
        {
            return _writerParam;
        }
    }
}
