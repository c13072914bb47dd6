/*
 * Reads numeric metadata from an XML string into TiffMetaData. ParseFromSerializedXml parses the
 * string once, and ParseNumeric then searches only the root's direct children for each key. It
 * takes the first element whose local name matches, so namespaces are ignored.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Evvovik.Phobos.Common.MetaData
{
    public sealed class TiffMetaDataParser : ITiffMetaDataParser
    {
        public TiffMetaData ParseFromSerializedXml(string serializedXml)
        {
            var root = XElement.Parse(serializedXml);

            var deviceVersion = ParseNumeric(root, MetaDataKey.DeviceSoftwareVersion);
            var deviceRevision = ParseNumeric(root, MetaDataKey.DeviceSoftwareRevision);
            var exposureTime = ParseNumeric(root, MetaDataKey.ExposureTime);
            var imageAreaDoseProduct = ParseNumeric(root, MetaDataKey.ImageAreaDoseProduct);
            var xRayTubeCurrent = ParseNumeric(root, MetaDataKey.XRayTubeCurrent);
            var xRayTubeVoltage = ParseNumeric(root, MetaDataKey.XRayTubeVoltage);

            return new TiffMetaData(deviceVersion, deviceRevision, exposureTime, imageAreaDoseProduct, xRayTubeCurrent, xRayTubeVoltage);
        }

        private double? ParseNumeric(XElement metaData, string key)
        {
            var element = metaData.Elements().FirstOrDefault(e => e.Name.LocalName == key);
            var value = element?.Value;

            // NumberStyles.Number with the invariant culture reads "1,234.5" as 1234.5 but rejects
            // exponents such as "1e3". Empty or unparsable text yields null instead of an
            // exception.
            if (!string.IsNullOrEmpty(value) && double.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var result))
            {
                return result;
            }

            return null;
        }
    }
}
