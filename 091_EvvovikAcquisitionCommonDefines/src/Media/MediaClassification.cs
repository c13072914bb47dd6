/*
 * Classifies media by kind with implicit values: Void is zero, extraoral X-ray kinds follow, then
 * MR, extraoral photo and video, intraoral kinds, Photo, test and service kinds, and Planning.
 * Inserting a member shifts every later value.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public enum MediaClassification
    {
        Void,
        ExtraoralXRay,
        ExtraoralXRayOPG,
        ExtraoralXRayCeph,
        ExtraoralXRayCephLateral,
        ExtraoralXRayCephAP,
        ExtraoralXRayCephPA,
        ExtraoralXRayTransversal,
        ExtraoralXRayLongitudinal,
        ExtraoralXRayAxial,
        ExtraoralXRayCoronal,
        ExtraoralXRaySaggital,
        ExtraoralXRayBitewing,
        ExtraoralXRayTMJ,
        ExtraoralXRaySinus,
        ExtraoralXRayVolume,
        
        /// <summary>
        /// Value 16, right after ExtraoralXRayVolume at 15.
        /// </summary>
        ExtraoralMRVolume,

        ExtraoralPhoto,
        ExtraoralPhotoStatus,
        ExtraoralVideo,

        IntraoralXRay,
        IntraoralXRayStatus,
        IntraoralXRayBitewing,
        IntraoralXRayEndoSequence,

        IntraoralPhoto,
        IntraoralPhotoStatus,
        IntraoralVideo,

        Photo,

        AcceptanceTest,
        ConstancyTest,
        Service,

        /// <summary>
        /// Planning is last, at 31.
        /// </summary>
        Planning
    }
}
