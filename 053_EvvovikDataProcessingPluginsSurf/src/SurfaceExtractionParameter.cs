/*
 * Holds the surface extraction settings as a mutable object that serializes to XML under the root
 * element Params. Defaults come from the parameterless constructor, and the float constructor runs
 * it first and then replaces only the mesh resolution.
 */
#region Usings

using System;
using System.Xml.Serialization;

#endregion

namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction
{
    [Serializable, XmlRoot(ElementName = "Params")]
    public class SurfaceExtractionParameter
    {
        public enum ObjectTypeType
        {
            SINGLE_PLASTERCAST,
            SINGLE_SPOON,
            UNKNOWN
        } ;

        public SurfaceExtractionParameter.ObjectTypeType ObjectType { get; set; }

        public enum MeshOrientationType
        {
            LOWER_JAW,
            UPPER_JAW
        } ;

        public SurfaceExtractionParameter.MeshOrientationType MeshOrientation { get; set; }

        public float MeshResolution { get; set; }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor, so deserialized objects start
        /// from these defaults and keep them for any element the XML leaves out.
        /// </summary>
        public SurfaceExtractionParameter()
        {
            ObjectType = ObjectTypeType.SINGLE_PLASTERCAST;
            MeshOrientation = MeshOrientationType.LOWER_JAW;
            MeshResolution = 0.16f;
        } // SurfaceExtractionParameter

        public SurfaceExtractionParameter(float rcuVoxelResolution) : this()
        {
            MeshResolution = rcuVoxelResolution;
        } // SurfaceExtractionParameter

    } // SurfaceExtractionParameter
} // namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction
