using System.Collections.Generic;
using System.Xml.Linq;

namespace Evvovik.DataProcessing.Tools.SIMHandler
{
    /// <summary>
    /// Metadata to XML conversion of the SIM writers; SIMWriterHelper holds the implementation.
    /// </summary>
    public static class OutputMetaData
    {
        /// <summary>
        /// These members only forward to SIMWriterHelper, so any change to the XML layout belongs
        /// there.
        /// </summary>
        public static XElement ConvertMetaData(IEnumerable<KeyValuePair<string, object>> metaData, string mainKey)
        {
            return SIMWriterHelper.ConvertMetaData(metaData, mainKey);
        }

        public static void ConvertMetaData(IEnumerable<KeyValuePair<string, object>> metaData, XElement xelementMetaData)
        {
            SIMWriterHelper.ConvertMetaData(metaData, xelementMetaData);
        }

        public static void AddMetaData<T>(ref XElement metaDataDoc, string tagName, T value)
        {
            // The ref is passed on, so the helper can replace the caller's element, not only add
            // to it.
            SIMWriterHelper.AddMetaData(ref metaDataDoc, tagName, value);
        }
    }
}
