/*
 * Holds the XML-serialisable settings (root "Params") for the DICOM writer: a base file name
 * pattern and a storage mode. The storage mode setter rejects PACKAGE.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{

    /// <summary>
    /// external configuration parameter for the disk writer
    /// </summary>
    [Serializable, XmlRoot(ElementName = "Params")]
    public class DICOMDataSinkParameter
    {
        private ImageStorageMode _dcmStorage;

        public DICOMDataSinkParameter()
        {
            // As a composite format, "{0:D3}" pads the index to three digits, so 7 gives Img_007.
            this.BaseFileName = "Img_{0:D3}";
            this.StorageMode = ImageStorageMode.MULTIFRAME;
        }

        public DICOMDataSinkParameter(string basefilename,ImageStorageMode storageMode)
        {
            this.BaseFileName = basefilename;
            // Assigning through the property means PACKAGE throws here as well.
            StorageMode = storageMode;
        }

        public string BaseFileName { get; set; }

        public ImageStorageMode StorageMode
        {
            get { return _dcmStorage; }
            set
            {
                if (value == ImageStorageMode.PACKAGE)
                {
                    // The throw happens before the assignment, so the previous mode is kept.
                    throw new ArgumentException("PACKAGE Mode not allowed for DICOM Writer");
                }
                _dcmStorage = value;
            }
        }
    }
}
