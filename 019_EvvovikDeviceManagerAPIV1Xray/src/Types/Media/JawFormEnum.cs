namespace Evvovik.DeviceManager.API.V1.Xray.Types.Media
{
    /// <summary>
    /// Describes the maxillar and mandibular jaw shapes.
    /// </summary>
    public enum JawFormEnum
    {
        /// <summary>
        /// Regular maxillary and mandibular U shapes, except Class II with retruded
        /// mandible (mesioocclusion).
        /// </summary>
        Regular = 0,

        /// <summary>
        /// Pointed maxillary jaw shape (narrow V shape), poor hypodivergent bone.
        /// </summary>
        Pointed = 1,

        /// <summary>
        /// Angular mandibular rami and chin (mostly, hypodivergent bone).
        /// </summary>
        Angular = 2
    }
}
