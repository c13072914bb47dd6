using System;

namespace Evvovik.Acquisition.Common.Defines.Media
{
    /// <summary>
    /// Image container of one part image of a snapshot.
    /// </summary>
    [Serializable]
    public class PartImageContainer : ImageContainer
    {
    }
}
