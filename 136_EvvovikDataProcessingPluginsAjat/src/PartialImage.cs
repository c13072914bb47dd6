/*
 * Groups the frames of one partial image into starting darks, x-ray frames and final darks, each
 * held in a UsedImageStacks. It exposes counts, first and last frames, and one sequence across the
 * three groups in that order. Per-image numbers are read from the first available frame.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    public class PartialImage
    {
        public readonly UsedImageStacks StartingDark = new UsedImageStacks();
        public readonly UsedImageStacks XRay = new UsedImageStacks();
        public readonly UsedImageStacks FinalDark = new UsedImageStacks();

        public bool HasSomething => !IsEmpty;

        /// <summary>
        /// Counts stacks, not slices: a group that holds only zero-slice stacks is not empty here,
        /// while First and Last skip such stacks and may return null.
        /// </summary>
        public bool IsEmpty => StartingDark.IsEmpty && XRay.IsEmpty && FinalDark.IsEmpty;

        public int StartingDarkCount => StartingDark.SliceCount;

        public int XRayCount => XRay.SliceCount;

        public int FinalDarkCount => FinalDark.SliceCount;

        public int TotalCount => StartingDarkCount + XRayCount + FinalDarkCount;

        /// <summary>
        /// Falls back from starting dark to x-ray to final dark. It is null when no group has a
        /// slice, and the three number properties below then throw NullReferenceException.
        /// </summary>
        public IAjatProjectionImage<ushort> FirstFrame => FirstStartingDark ?? FirstXRay ?? FirstFinalDark;

        public IAjatProjectionImage<ushort> FirstStartingDark => StartingDark.First;

        public IAjatProjectionImage<ushort> FirstXRay => XRay.First;

        public IAjatProjectionImage<ushort> FirstFinalDark => FinalDark.First;

        public IAjatProjectionImage<ushort> LastStartingDark => StartingDark.Last;

        public IAjatProjectionImage<ushort> LastXRay => XRay.Last;

        public IAjatProjectionImage<ushort> LastFinalDark => FinalDark.Last;

        public int PartialExposureNumber => FirstFrame.PartialExposureNumber;

        public int TotalPartImages => FirstFrame.TotalPartImages;

        public int PartialImageNumber => FirstFrame.PartialImageNumber;

        public IEnumerable<IAjatProjectionImage<ushort>> AllFrames =>
            StartingDark.AllSlices.Concat(XRay.AllSlices).Concat(FinalDark.AllSlices);
    }
}
