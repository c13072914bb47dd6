// Stand-in for the absent native AjatCorrections ReorderWrapper (vendor packet reorder library): cuts the frame data of each package into consecutive frames of the sensor's size, in arrival order, each stamped with its acquisition time at the sensor's frame rate.
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

using FFPAjatWrapperDefinitions = Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers
{
    public class ReorderWrapper : IDisposable
    {
        // The sensor clock counts microseconds (TrackDataAppender's ToSecConversionFactor for this sensor).
        private const double TicksPerSecond = 1000000;
        private readonly int _maxNumFrames;
        private readonly SortedDictionary<int, IAjatProjectionImage<ushort>> _frames = new SortedDictionary<int, IAjatProjectionImage<ushort>>();
        private readonly List<byte> _pending = new List<byte>();
        private int _frameCount;

        public ReorderWrapper(int maxNumFrames, FFPAjatWrapperSensorParams sensorParams)
        {
            _maxNumFrames = maxNumFrames;
        }

        /// <summary>
        /// Frames are numbered from 1 and stamped with their acquisition time in sensor ticks, frame 1 at 0 and
        /// one frame period (1 / FrameRate) per frame; a rest shorter than a frame waits for the next package, or
        /// becomes a zero-padded PARTIAL frame with the last package.
        /// </summary>
        public void ReorderData(FFPAjatWrapperSensorParams sensorParams, ArraySegment<byte> data, bool lastPackage)
        {
            int width = sensorParams.FrameWidth, height = sensorParams.FrameHeight;
            int pitch = sensorParams.PitchInBytes > 0 ? sensorParams.PitchInBytes : width * sizeof(ushort);
            int frameBytes = pitch * height;
            if (width <= 0 || height <= 0 || pitch < width * sizeof(ushort))
            {
                throw new ArgumentException("invalid sensor geometry");
            }
            _pending.AddRange(data);
            while (_pending.Count >= frameBytes || (lastPackage && _pending.Count > 0))
            {
                var bytes = new byte[frameBytes];
                int count = Math.Min(frameBytes, _pending.Count);
                _pending.CopyTo(0, bytes, 0, count);
                _pending.RemoveRange(0, count);
                if (_frameCount >= _maxNumFrames)
                {
                    throw new InvalidOperationException($"more than {_maxNumFrames} frames");
                }
                var pixels = new ushort[width * height];
                for (int y = 0; y < height; y++)
                {
                    Buffer.BlockCopy(bytes, y * pitch, pixels, y * width * sizeof(ushort), width * sizeof(ushort));
                }
                _frameCount++;
                _frames[_frameCount] = new AjatProjectionImage<ushort>(width, height, pixels)
                {
                    FrameNumber = _frameCount,
                    FrameSizeInBytes = frameBytes,
                    FrameState = count == frameBytes
                        ? FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper.AJAT_RFS_FULL
                        : FFPAjatWrapperDefinitions.AjatReorderFrameStateWrapper.AJAT_RFS_PARTIAL,
                    TimeStampAjat = (ulong)Math.Round((_frameCount - 1) * TicksPerSecond / sensorParams.FrameRate),
                };
            }
        }

        public int GetHighestValidIndex()
        {
            return _frameCount;
        }

        public IAjatProjectionImage<ushort>[] GetFrameArrayManaged(int lowestIndex, int highestIndex)
        {
            return _frames.Where(f => f.Key >= lowestIndex && f.Key <= highestIndex).Select(f => f.Value).ToArray();
        }

        public void ReleaseProcessedFrameMemoryInDataSet(int lowestIndex, int highestIndex)
        {
            foreach (var key in _frames.Keys.Where(k => k >= lowestIndex && k <= highestIndex).ToList())
            {
                _frames.Remove(key);
            }
        }

        public void Dispose()
        {
            _frames.Clear();
            _pending.Clear();
        }
    }
}
