using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Material calibration of a volume: the structure offset and the measured materials.
    /// </summary>
    [Serializable]
    public class MaterialInformation
    {
        public MaterialInformation()
        {
            // The structure-offset constructor chains here, so both constructors start with an
            // empty list.
            MaterialParameters = new List<MaterialParameter>();
        }

        public MaterialInformation(int structureOffset) : this()
        {
            StructureOffset = structureOffset;
        }

        [XmlElement(ElementName = "StructureOffset")]
        public int StructureOffset { get; set; }

        /// <summary>
        /// XmlArray wraps all items in one MaterialParameters element.
        /// </summary>
        [XmlArray(ElementName = "MaterialParameters")]
        public List<MaterialParameter> MaterialParameters { get; set; }
    }

    [Serializable]
    public class MaterialParameter
    {
        /// <summary>
        /// Properties without attributes serialise under their own names.
        /// </summary>
        public string DeveloperReadableName { get; set; }

        public float AttenuationAt50KeV { get; set; }

        public ushort MeanGrayValue { get; set; }

        public float Sigma { get; set; }
    }
}
