/*
 * Lists the media classifications an acquisition source can register for, numbered explicitly from
 * 0 to 18.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Descriptor
{
    /// <summary>
    /// The media classification an acquisition source is registered for
    /// </summary>
    public enum RegistrationMediaClassification
    {
        /// <summary>
        /// Explicit numbers keep each member's value fixed when members are added or reordered, so
        /// numbers already stored or sent stay valid.
        /// </summary>
        ExtraoralXRay = 0,
        ExtraoralXRayOPG = 1,
        ExtraoralXRayCeph = 2,
        ExtraoralXRayCephLateral = 3,
        ExtraoralXRayBitewing = 4,
        ExtraoralXRayTMJ = 5,
        ExtraoralXRaySinus = 6,
        ExtraoralXRayVolume = 7,
        ExtraoralPhoto = 8,
        ExtraoralPhotoStatus = 9,
        ExtraoralVideo = 10,
        IntraoralXRay = 11,
        IntraoralXRayStatus = 12,
        IntraoralXRayBitewing = 13,
        IntraoralXRayEndoSequence = 14,
        IntraoralPhoto = 15,
        IntraoralPhotoStatus = 16,
        IntraoralVideo = 17,
        Photo = 18
    }
}
