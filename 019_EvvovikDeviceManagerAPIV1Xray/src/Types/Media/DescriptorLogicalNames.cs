namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Constant strings for supported media descriptor logical names, which is
    /// the designated method to find the type of an image.
    /// </summary>
    public static class DescriptorLogicalNames
    {
        /// <summary>
        /// A bare "Scan" sits outside the dotted XRay2D, XRay3D and Image2D hierarchies that
        /// follow.
        /// </summary>
        public const string Scan = "Scan";

        #region Base LogicalNames

        /// <summary>
        /// Names are dot-separated paths. Each child value begins with its parent's value followed
        /// by a dot, for example "XRay3D.Projection" and then "XRay3D.Projection.Panorama".
        /// </summary>
        public const string XRay2D_Scan = "XRay2D.Scan";

        public const string XRay3D_Scan = "XRay3D.Scan";

        public const string XRay3D_Volume = "XRay3D.Volume";

        public const string XRay3D_Projection = "XRay3D.Projection";

        #endregion
        #region XRay3D

        /// <summary>
        /// A panorex is a special application of a projection image with a fixed
        /// mask PNM image.
        /// </summary>
        public const string XRay3D_Projection_Panorama = "XRay3D.Projection.Panorama";

        /// <summary>
        /// A panorex is a special application of a projection image with a fixed
        /// mask PNM image.
        /// </summary>
        public const string XRay3D_Projection_Panorama_TDI = "XRay3D.Projection.Panorama.TDI";

        /// <summary>
        /// The transversal projection is perpendicular to the cone axis (no rotation).
        /// </summary>
        public const string XRay3D_Projection_Transversal = "XRay3D.Projection.Transversal";

        /// <summary>
        /// The longitudinal projection is parallel to the cone axis (no rotation).
        /// </summary>
        public const string XRay3D_Projection_Longitudinal = "XRay3D.Projection.Longitudinal";

        /// <summary>
        /// Axial slice
        /// </summary>
        public const string XRay3D_Projection_Axial = "XRay3D.Projection.Axial";

        /// <summary>
        /// Coronal slice
        /// </summary>
        public const string XRay3D_Projection_Coronal = "XRay3D.Projection.Coronal";

        /// <summary>
        /// Sagittal slice
        /// </summary>
        public const string XRay3D_Projection_Sagittal = "XRay3D.Projection.Sagittal";

        /// <summary>
        /// An (extra-oral ceph) lateral projection is a projection perpendicular to
        /// the cephalometric plane used in DICOM.
        /// </summary>
        public const string XRay3D_Projection_Lateral = "XRay3D.Projection.Lateral";

        /// <summary>
        /// An (extra-oral ceph) AP projection is a projection parallel to the
        /// cephalometric plane used in DICOM.
        /// </summary>
        public const string XRay3D_Projection_AP = "XRay3D.Projection.AP";

        /// <summary>
        /// An (extra-oral ceph) PA projection is a projection parallel to the
        /// cephalometric plane used in DICOM.
        /// </summary>
        public const string XRay3D_Projection_PA = "XRay3D.Projection.PA";

        #endregion
        #region XRay2D

        /// <summary>
        /// "XRay2D" is the parent of the Intraoral and Extraoral groups. XRay2D_Scan above shares
        /// the same root.
        /// </summary>
        public const string XRay2D = "XRay2D";

        #region XRay2D.Intraoral

        /// <summary>
        /// Endo, Bitewing and PhotoStatus extend this value with one more segment.
        /// </summary>
        public const string XRay2D_Intraoral = "XRay2D.Intraoral";
        public const string XRay2D_Intraoral_Endo = "XRay2D.Intraoral.Endo";
        public const string XRay2D_Intraoral_Bitewing = "XRay2D.Intraoral.Bitewing";

        public const string XRay2D_Intraoral_PhotoStatus = "XRay2D.Intraoral.PhotoStatus";

        #endregion
        #region XRay2D.Extraoral

        /// <summary>
        /// Panorama 2d xray image.
        /// </summary>
        public const string XRay2D_Extraoral_Panorama = "XRay2D.Extraoral.Panorama";

        /// <summary>
        /// Projection 2d xray image.
        /// </summary>
        public const string XRay2D_Extraoral_Projection = "XRay2D.Extraoral.Projection";

        /// <summary>
        /// Ceph 2d xray image.
        /// </summary>
        public const string XRay2D_Extraoral_Ceph = "XRay2D.Extraoral.Ceph";

        /// <summary>
        /// Transversal 2d xray image.
        /// </summary>
        public const string XRay2D_Extraoral_Transversal = "XRay2D.Extraoral.Transversal";

        #endregion

        #endregion
        #region Image2D

        /// <summary>
        /// Root of the photo hierarchy, separate from the XRay roots.
        /// </summary>
        public const string Image2D = "Image2D";

        #region Image2D.ColorPhoto

        public const string Image2D_ColorPhoto = "Image2D.ColorPhoto";

        public const string Image2D_Intraoral = "Image2D.Intraoral";
        public const string Image2D_Intraoral_PhotoStatus = "Image2D.Intraoral.PhotoStatus";

        /// <summary>
        /// The value ends in uppercase "CADCAM" although the member name is Cadcam. Compare against
        /// the value, not the member name.
        /// </summary>
        public const string Image2D_Intraoral_Cadcam = "Image2D.Intraoral.CADCAM";

        public const string Image2D_Extraoral = "Image2D.Extraoral";
        /// <summary>
        /// Shares the "PhotoStatus" segment with the intraoral variants, so the full path is needed
        /// to tell them apart.
        /// </summary>
        public const string Image2D_Extraoral_PhotoStatus = "Image2D.Extraoral.PhotoStatus";
        #endregion
        #endregion
    }
}
