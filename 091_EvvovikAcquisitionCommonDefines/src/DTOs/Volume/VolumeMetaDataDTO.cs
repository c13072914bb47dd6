/*
 * Holds a list of GenericMetaData entries. AddMetaData creates the list on first use, so MetaData
 * stays null until an entry is added or deserialized.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.Acquisition.Common.Defines.DTOs.Volume
{
    [Serializable]
    public class VolumeMetaDataDTO
    {
        [field: XmlElement(ElementName = "MetaData")]
        public List<GenericMetaData> MetaData;

        public void AddMetaData(GenericMetaData metaData)
        {
            try
            {
                if (MetaData == null)
                {
                    MetaData = new List<GenericMetaData>();
                }
                MetaData.Add(metaData);
            }
            catch (Exception)
            {
                // throw; rethrows the caught exception with its original stack trace.
                throw;
            }
        }
    }
}
