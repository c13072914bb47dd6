/*
 * Loads a stored quality check record for a given GUID from the metadata service and turns its XML
 * into a QualityCheckInfo. The stream is requested under a fixed "EO2" segment and the type's
 * metadata key, then read by one shared serializer whose overrides skip three elements. A null or
 * empty stream and a failed parse are both logged with the GUID and end in an exception, so a
 * caller gets either a deserialized result or a throw.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Order.OrderInfos;
using Evvovik.DeviceManager.API.V1.Xray.Storage;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Logging;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.DataFetcher
{
    internal class QualityCheckDataFetcher : IQualityCheckDataFetcher
    {
        private readonly IMetadataService _metadataService;

        // These elements are excluded from deserialization and left at their defaults
        // on the result. A serializer built with overrides is created once and reused.
        private static readonly Lazy<XmlSerializer> QualityCheckSerializer = new Lazy<XmlSerializer>(() =>
        {
            XmlAttributeOverrides overrides = new XmlOverridesBuilder(typeof(QualityCheckInfo))
                .Ignore("DataResult")
                .Ignore("ImageContainer")
                .Ignore("TiffImage")
                .Build();
            return new XmlSerializer(typeof(QualityCheckInfo), overrides);
        });

        public QualityCheckDataFetcher(IMetadataService metadataService)
        {
            _metadataService = metadataService;
        }

        public async Task<QualityCheckInfo> GetStoredQualityCheckInfo(Guid qualityCheckGuid, IMigrationLogger logger)
        {
            logger.Debug("Loading quality check metadata from Metadata file.");
            // The returned stream is handed to DeserializeFromStream, which takes it over and
            // disposes it.
            Stream metadataStream = await _metadataService.GetMetadataAsync(qualityCheckGuid, "EO2", QualityCheckInfo.METADATA_KEY);

            // A null stream and a zero-length stream are treated alike and fall through to the
            // not-found path below.
            if (metadataStream != null && metadataStream.Length > 0)
            {
                try
                {
                    return DeserializeFromStream(metadataStream);
                }
                catch (Exception e)
                {
                    // The error is logged with the GUID, then the original exception is rethrown
                    // unchanged, keeping its stack trace.
                    logger.Error(e, "The quality check metadata for the report {qualityCheckGuid} file seems to be corrupted.", qualityCheckGuid);
                    throw;
                }
            }

            logger.Error("No quality check metadata file for report {qualityCheckGuid} found.", qualityCheckGuid);
            // The file name given to the exception uses the first four characters of the GUID's
            // default string form as a folder; for a GUID starting 1a2b3c4d that folder is 1a2b.
            throw new FileNotFoundException($@"Could not find quality check metadata file for {qualityCheckGuid}",
                $@"PDATA/Metadata.KeyValueStore/{qualityCheckGuid.ToString().Substring(0, 4)}/{qualityCheckGuid}/EO2/OPSL_QualityCheckInfo");
        }

        private static QualityCheckInfo DeserializeFromStream(Stream stream)
        {
            // The StreamReader assumes UTF-8 but lets a byte order mark in the data override it.
            using (XmlReader reader = XmlReader.Create(new StreamReader(stream, Encoding.UTF8, true)))
            {
                // Disposes the caller's stream once deserialization ends, whether it succeeds or
                // throws, so the stream cannot be reused afterwards.
                using(stream)
                {
                    XmlSerializer xmlSerializer = QualityCheckSerializer.Value;
                    return (QualityCheckInfo) xmlSerializer.Deserialize(reader);
                }
            }
        }

        /// <summary>
        /// Accumulates XmlAttributeOverrides for a single type through chained Ignore calls.
        /// </summary>
        private class XmlOverridesBuilder
        {
            private readonly Type _type;

            private readonly XmlAttributeOverrides _overrides;

            public XmlOverridesBuilder(Type type)
            {
                _type = type;
                _overrides = new XmlAttributeOverrides();
            }

            public XmlOverridesBuilder Ignore(string xmlElementName)
            {
                XmlAttributes xmlAttributes = new XmlAttributes { XmlIgnore = true };
                xmlAttributes.XmlElements.Add(new XmlElementAttribute(xmlElementName));
                // The same string serves as the element name and as the member name the override
                // is keyed on for the type.
                _overrides.Add(_type, xmlElementName, xmlAttributes);
                return this;
            }

            public XmlAttributeOverrides Build()
            {
                // Returns the builder's own instance, so any later Ignore call would still change
                // it.
                return _overrides;
            }
        }
    }
}
