/*
 * Immutable pairing of an image with a flag saying whether it is to be mirrored horizontally,
 * which can be deconstructed into both values.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.Shared.InspectionImages
{
    public readonly struct ImageParameter
    {
        public ImageParameter(IImageInfo image, bool flipHorizontally = false)
        {
            this.Image = image;
            this.FlipHorizontally = flipHorizontally;
        }

        public IImageInfo Image { get; }

        public bool FlipHorizontally { get; }

        /// <summary>
        /// Enables var (image, flip) = parameter;.
        /// </summary>
        public void Deconstruct(out IImageInfo image, out bool flipHorizontally)
        {
            image = this.Image;
            flipHorizontally = this.FlipHorizontally;
        }
    }
}
