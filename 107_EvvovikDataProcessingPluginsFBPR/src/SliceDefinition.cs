using System;
using Evvovik.Acquisition.Common.Defines.Media;

namespace Evvovik.DataProcessing.Plugins.FBPRCU
{
    /// <summary>
    /// One slice of a slice-mode reconstruction: its number along the orientation's axis.
    /// </summary>
    [Serializable]
    public class SliceDefinition
    {
        public int SliceNumber { get; set; }
        public VolumeSliceOrientation SliceOrientation { get; set; }
    }
}
