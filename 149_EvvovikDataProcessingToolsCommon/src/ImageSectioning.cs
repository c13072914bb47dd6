/*
 * Groups a stream of projection images into sections keyed by partial-image number and frame type,
 * and collects the images of the current section in a cache. When a section is finished, the
 * cached images are raised through the NextSegment event. Flags with them tell whether the partial
 * image or frame type differs from the last section emitted. After that, each image is released
 * and the cache is emptied. Add for a stack or a sequence passes each slice to the single-image
 * Add and sums the counts it returns.
 */
using System;
using System.Collections.Generic;

using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public partial class ImageSectioning<T, TSlice> where TSlice : IProjectionImage<T>
    {
        /// <summary>
        /// Key identifying a section: two values are equal exactly when both the partial-image
        /// number and the frame type match.
        /// </summary>
        public struct Section
        {
            public readonly int PartialImage;
            public readonly FRAME_TYPE FrameType;

            /// <summary>
            /// Mixes both fields; unchecked lets the multiplication wrap on overflow. For example,
            /// partial image 2 and frame type value 1 give 794 ^ 1 = 795.
            /// </summary>
            public override int GetHashCode()
            {
                return unchecked((PartialImage * 397) ^ (int)FrameType);
            }

            public Section(int partialImage, FRAME_TYPE frameType)
            {
                PartialImage = partialImage;
                FrameType = frameType;
            }

            public static bool operator ==(ImageSectioning<T, TSlice>.Section lhs, ImageSectioning<T, TSlice>.Section rhs)
            {
                return lhs.PartialImage == rhs.PartialImage && lhs.FrameType == rhs.FrameType;
            }

            public static bool operator !=(ImageSectioning<T, TSlice>.Section lhs, ImageSectioning<T, TSlice>.Section rhs)
            {
                return !(lhs == rhs);
            }

            /// <summary>
            /// Two empty sections are equal, an empty and a filled one are unequal, and two filled
            /// ones are compared by their fields.
            /// </summary>
            public static bool operator ==(ImageSectioning<T, TSlice>.Section? lhs, ImageSectioning<T, TSlice>.Section? rhs)
            {
                return lhs.HasValue == rhs.HasValue
                    ? !lhs.HasValue || lhs.Value == rhs.Value
                    : false;
            }

            public static bool operator !=(ImageSectioning<T, TSlice>.Section? lhs, ImageSectioning<T, TSlice>.Section? rhs)
            {
                return !(lhs == rhs);
            }

            public bool Equals(ImageSectioning<T, TSlice>.Section other) => this == other;

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }
                return obj is ImageSectioning<T, TSlice>.Section && Equals((ImageSectioning<T, TSlice>.Section)obj);
            }
        }

        /// <summary>
        /// Payload of NextSegment. Both change flags compare against the last emitted section, so
        /// both are true on the first emission.
        /// </summary>
        public struct NextSegmentEventArgs
        {
            public readonly IReadOnlyCollection<TSlice> Images;
            public readonly bool PartialImageChanged;
            public readonly bool FrameTypeChanged;
            public readonly Section CurrentSection;

            public NextSegmentEventArgs(IReadOnlyCollection<TSlice> images, bool partialImageChanged, bool frameTypeChanged, Section currentSection)
            {
                Images = images;
                PartialImageChanged = partialImageChanged;
                FrameTypeChanged = frameTypeChanged;
                CurrentSection = currentSection;
            }
        }

        public event EventHandler<ImageSectioning<T, TSlice>.NextSegmentEventArgs> NextSegment;

        private Section? _currentSection;
        /// <summary>
        /// Last section raised through NextSegment; it stays null until the first emission.
        /// </summary>
        private Section? _lastEmittedSection;

        private readonly int _targetSize;

        private readonly ImageCache<T, TSlice> _cached = new ImageCache<T, TSlice>();

        public ImageSectioning(int targetSize)
        {
            _targetSize = targetSize;
        }

        /// <summary>
        /// Empties the cache without releasing its images and makes the new section current.
        /// </summary>
        private void StartNewSection(Section newSection)
        {
            _cached.Clear();
            _currentSection = newSection;
        }

        private void FinishCurrentSection()
        {
            if (_cached.Count > 0 && _currentSection.HasValue)
            {
                // Images is the cache's own list. It is cleared as soon as the handlers return,
                // and its images are then released, so a handler that keeps images needs its own
                // copy of the collection.
                NextSegment?.Invoke(this,
                    new NextSegmentEventArgs(_cached.Cache,
                        _lastEmittedSection?.PartialImage != _currentSection?.PartialImage,
                        _lastEmittedSection?.FrameType != _currentSection?.FrameType,
                        _currentSection.Value));

                // Only emitted sections update this, so a section with no cached images never
                // affects the change flags.
                _lastEmittedSection = _currentSection;
            }

            // The cache is cleared even when nothing was emitted, so images without a current
            // section are dropped; the section's own references are released.
            foreach (var image in _cached.Cache)
            {
                image.Release("ImageSectioning");
            }
            _cached.Clear();
        }

        /// <summary>
        /// Does nothing when the cache is empty; otherwise it raises the current section and
        /// releases its images.
        /// </summary>
        public void Finish()
        {
            if (_cached.Count > 0)
            {
                FinishCurrentSection();
            }
        }

        private static Section GetSection(IProjectionInfo image)
        {
            return new Section(image.PartialImageNumber, image.FrameTypeSi);
        }

        public int Add(IImageStack<T, TSlice> stack)
        {
            return Add(stack.GetSlices());
        }

        /// <summary>
        /// Enumerates the sequence once and returns the sum of what the single-image Add returns
        /// for each image.
        /// </summary>
        public int Add(IEnumerable<TSlice> images)
        {
            int imagesAdded = 0;

            foreach (var image in images)
            {
                imagesAdded += Add(image);
            }

            return imagesAdded;
        }
    }

    /// <summary>
    /// Shorthand for sectioning whose slices are plain IProjectionImage of the content type.
    /// </summary>
    public class ImageSectioning<TContent> : ImageSectioning<TContent, IProjectionImage<TContent>>
    {
        public ImageSectioning(int targetSize) : base(targetSize)
        {
        }
    }
}
