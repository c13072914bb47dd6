namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public partial class ImageSectioning<T, TSlice>
    {
        /// <summary>
        /// Adds one image. A new partial image or frame type closes the current section; a section
        /// is also emitted (and goes on) each time it reaches the target size.
        /// </summary>
        /// <returns>the number of images added (1)</returns>
        public int Add(TSlice image)
        {
            var section = GetSection(image);
            if (_currentSection != section)
            {
                FinishCurrentSection();
                StartNewSection(section);
            }

            // the section holds its own reference until it is emitted
            image.Claim("ImageSectioning");
            _cached.Add(image);
            if (_targetSize > 0 && _cached.Count >= _targetSize)
            {
                FinishCurrentSection();
            }

            return 1;
        }
    }
}
