/*
 * Serializable description of one volume slice: voxel counts and sizes per axis, bit depths, a
 * slice number, and origin, rotation-centre and incisal-point coordinates. Each property maps to
 * an XML element with its own name. Renaming a property therefore leaves the XML unchanged, but
 * changing an ElementName stops existing documents from being read. No value is validated, and
 * absent elements leave 0.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    [Serializable]
    public class VolumeSliceMetaData
    {
        [XmlElement(ElementName = "VoxelCountX")]
        public int VoxelCountX {get; set;}

        [XmlElement(ElementName = "VoxelCountY")]
        public int VoxelCountY {get; set;}

        [XmlElement(ElementName = "VoxelCountZ")]
        public int VoxelCountZ {get; set;}

        [XmlElement(ElementName = "VoxelSizeX")]
        public float VoxelSizeX {get; set;}

        [XmlElement(ElementName = "VoxelSizeY")]
        public float VoxelSizeY {get; set;}

        [XmlElement(ElementName = "VoxelSizeZ")]
        public float VoxelSizeZ {get; set;}

        /// <summary>
        /// BitsPerVoxel and DataBitsPerVoxel are stored independently. Nothing here keeps one at or
        /// below the other.
        /// </summary>
        [XmlElement(ElementName = "BitsPerVoxel")]
        public int BitsPerVoxel { get; set; }

        [XmlElement(ElementName = "DataBitsPerVoxel")]
        public int DataBitsPerVoxel {get; set;}

        [XmlElement(ElementName = "VolumeSliceNumber")]
        public int VolumeSliceNumber { get; set; }

        [XmlElement(ElementName = "OriginX")]
        public double OriginX { get; set; }

        [XmlElement(ElementName = "OriginY")]
        public double OriginY { get; set; }

        [XmlElement(ElementName = "OriginZ")]
        public double OriginZ {get; set;}

        [XmlElement(ElementName = "RotationCenterX")]
        public double RotationCenterX {get; set;}

        [XmlElement(ElementName = "RotationCenterY")]
        public double RotationCenterY { get; set; }

        [XmlElement(ElementName = "RotationCenterZ")]
        public double RotationCenterZ {get; set;}

        [XmlElement(ElementName = "IncisalPointX")]
        public double IncisalPointX { get; set; }

        [XmlElement(ElementName = "IncisalPointY")]
        public double IncisalPointY { get; set; }

        [XmlElement(ElementName = "IncisalPointZ")]
        public double IncisalPointZ { get; set; }
    }
}
