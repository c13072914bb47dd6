/*
 * Defines descriptor logical names as dot-separated constant strings, grouped by comments into 3D
 * X-ray, 2D X-ray and 2D image trees. Many names extend a shorter one by one segment, as
 * XRay3D.Projection.Panorama.TDI extends XRay3D.Projection.Panorama, but the grouping comments are
 * not encoded in the strings: XRay3D.Projection.Axial sits under the Longitudinal heading yet has
 * no Longitudinal segment, so prefix matching would not place it there. Because the members are
 * const, their values are copied into calling assemblies at compile time, and changing a string
 * needs those callers rebuilt.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    /// <summary>
    /// Static and holding only const members, so it is never instantiated and its values can appear
    /// in switch labels and attribute arguments.
    /// </summary>
    public static class DescriptorLogicalNames
    {
        /// <summary>
        /// A single segment with no dot, outside the XRay2D, XRay3D and Image2D trees.
        /// </summary>
        public const string Scan = "Scan";

        // vvv Deprecated
        public const string XRay2D_Scan = "XRay2D.Scan";
        /// <summary>
        /// Matches the 2D scan name except for its root segment.
        /// </summary>
        public const string XRay3D_Scan = "XRay3D.Scan";
        // ^^^

        // vvv Volume
        public const string
            XRay3D_Volume = "XRay3D.Volume";
        // ^^^

        // vvv Projections

        // Main Child Folder: Projection
        public const string
            XRay3D_Projection = "XRay3D.Projection";

        // Main Child Folder: Projection.Panorama
        public const string
            XRay3D_Projection_Panorama = "XRay3D.Projection.Panorama",
            XRay3D_Projection_Panorama_TDI = "XRay3D.Projection.Panorama.TDI";

        // Main Child Folder: Projection.Transversal
        public const string
            XRay3D_Projection_Transversal = "XRay3D.Projection.Transversal";

        // Main Child Folder: Projection.Longitudinal
        public const string
            XRay3D_Projection_Longitudinal = "XRay3D.Projection.Longitudinal",
            XRay3D_Projection_Axial = "XRay3D.Projection.Axial",
            XRay3D_Projection_Coronal = "XRay3D.Projection.Coronal",
            XRay3D_Projection_Sagittal = "XRay3D.Projection.Sagittal";

        // Main Child Folder: Projection.Lateral
        public const string
            XRay3D_Projection_Lateral = "XRay3D.Projection.Lateral",
            XRay3D_Projection_AP = "XRay3D.Projection.AP",
            XRay3D_Projection_PA = "XRay3D.Projection.PA";
        // ^^^


        // vvv 2D X-Ray
        public const string XRay2D = "XRay2D";
        // Main Child Folder: Intraoral
        public const string
            XRay2D_Intraoral = "XRay2D.Intraoral",
            XRay2D_Intraoral_Endo = "XRay2D.Intraoral.Endo",
            XRay2D_Intraoral_Bitewing = "XRay2D.Intraoral.Bitewing",
            XRay2D_Intraoral_PhotoStatus = "XRay2D.Intraoral.PhotoStatus";

        // Main Child Folder: Extraoral
        public const string
            XRay2D_Extraoral_Panorama = "XRay2D.Extraoral.Panorama",
            XRay2D_Extraoral_Projection = "XRay2D.Extraoral.Projection",
            XRay2D_Extraoral_Ceph = "XRay2D.Extraoral.Ceph",
            XRay2D_Extraoral_Transversal = "XRay2D.Extraoral.Transversal";
        // ^^^


        // vvv 2D Images
        public const string Image2D = "Image2D";
        // Main Child Folder: ColorPhoto
        public const string
            Image2D_ColorPhoto = "Image2D.ColorPhoto";

        // Main Child Folder: Intraoral
        public const string
            Image2D_Intraoral = "Image2D.Intraoral",
            Image2D_Intraoral_PhotoStatus = "Image2D.Intraoral.PhotoStatus",
            Image2D_Intraoral_Cadcam = "Image2D.Intraoral.CADCAM";

        // Main Child Folder: Extraoral
        public const string
            Image2D_Extraoral = "Image2D.Extraoral",
            Image2D_Extraoral_PhotoStatus = "Image2D.Extraoral.PhotoStatus";
        
        
    }
}
