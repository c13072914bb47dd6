// Stand-in for the absent native geometry calibration (C++/CLI GeoCalibratorWrapper: phantom marker detection and projection matrix fit): the marker is the centroid of the pixels darker than the mid grey of each image, the diaphragm the bounding box of the brighter ones.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.GeoCalibrator
{
    public class GeoCalibratorWrapper : IDisposable
    {
        private readonly string[] _logKeys;
        private readonly Dictionary<string, StringBuilder> _logs = new Dictionary<string, StringBuilder>();
        // image index -> marker centroid (u, v) in pixels, null when the image has no contrast
        private readonly SortedDictionary<int, PointF?> _markers = new SortedDictionary<int, PointF?>();
        private int _width;
        private int _height;
        private int _left = int.MaxValue, _top = int.MaxValue, _right = -1, _bottom = -1;

        public GeoCalibratorWrapper(string geoLog, string modelLog, string pointLog, string homographyLog, string volumePositionLog, string diaphragmPositionLog)
        {
            _logKeys = new[] { geoLog, modelLog, pointLog, homographyLog, volumePositionLog, diaphragmPositionLog };
            foreach (string key in _logKeys)
            {
                _logs[key] = new StringBuilder();
            }
        }

        /// <summary>
        /// Slice z of the accessor is the image with index firstIndex + z.
        /// </summary>
        public unsafe void ProcessSlices(IPixelAccessor<ushort> pixels, int firstIndex)
        {
            int w = pixels.Width, h = pixels.Height;
            for (int z = 0; z < pixels.SliceCount; z++)
            {
                ushort* data = (ushort*)pixels.GetSlicePointer(z);
                int min = ushort.MaxValue, max = 0;
                for (int i = 0; i < w * h; i++)
                {
                    min = Math.Min(min, data[i]);
                    max = Math.Max(max, data[i]);
                }

                double su = 0, sv = 0;
                long n = 0;
                int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
                if (max > min)
                {
                    double threshold = (min + max) / 2.0;
                    for (int y = 0; y < h; y++)
                    {
                        for (int x = 0; x < w; x++)
                        {
                            if (data[y * w + x] < threshold)
                            {
                                su += x;
                                sv += y;
                                n++;
                            }
                            else
                            {
                                left = Math.Min(left, x);
                                top = Math.Min(top, y);
                                right = Math.Max(right, x);
                                bottom = Math.Max(bottom, y);
                            }
                        }
                    }
                }

                PointF? marker = n > 0 ? new PointF((float)(su / n), (float)(sv / n)) : (PointF?)null;
                lock (_markers)
                {
                    _width = w;
                    _height = h;
                    _markers[firstIndex + z] = marker;
                    if (right >= 0)
                    {
                        _left = Math.Min(_left, left);
                        _top = Math.Min(_top, top);
                        _right = Math.Max(_right, right);
                        _bottom = Math.Max(_bottom, bottom);
                    }
                    Log(_logKeys[2], marker.HasValue
                        ? string.Format(CultureInfo.InvariantCulture, "{0}\t{1:F3}\t{2:F3}", firstIndex + z, marker.Value.X, marker.Value.Y)
                        : string.Format(CultureInfo.InvariantCulture, "{0}\tno marker", firstIndex + z));
                }
            }
        }

        public void FinalCalc(GeoCalibratorParameter parameter)
        {
            lock (_markers)
            {
                Log(_logKeys[0], string.Format(CultureInfo.InvariantCulture, "Mode {0}, {1} images, {2} with marker",
                    parameter.CalibMode, _markers.Count, _markers.Values.Count(m => m.HasValue)));
            }
        }

        /// <summary>
        /// The parallel projection that maps the world origin onto the marker of the image; null without marker.
        /// </summary>
        public IProjectionMatrix GetMatrix(int index)
        {
            lock (_markers)
            {
                if (!_markers.TryGetValue(index, out PointF? marker) || !marker.HasValue)
                {
                    return null;
                }
                return new ProjectionMatrix(new double[] { 1, 0, 0, marker.Value.X, 0, 1, 0, marker.Value.Y, 0, 0, 0, 1 });
            }
        }

        /// <summary>
        /// Per image in index order 0 (marker found) or 1 (none); overall quality is the share of images with marker.
        /// </summary>
        public void GetFinalResults(double[] qualityFactors, out double overallQuality, out int invalid, out int unknown, out int valid)
        {
            lock (_markers)
            {
                var markers = _markers.Values.Take(qualityFactors.Length).ToList();
                for (int i = 0; i < markers.Count; i++)
                {
                    qualityFactors[i] = markers[i].HasValue ? 0 : 1;
                }
                valid = markers.Count(m => m.HasValue);
                invalid = markers.Count - valid;
                unknown = qualityFactors.Length - markers.Count;
                overallQuality = qualityFactors.Length > 0 ? (double)valid / qualityFactors.Length : 0;
            }
        }

        /// <summary>
        /// Bounding box in pixels of the bright (exposed) pixels of all images; empty when none.
        /// </summary>
        public RectangleF GetDiaphragmRect()
        {
            lock (_markers)
            {
                if (_right < 0)
                {
                    return RectangleF.Empty;
                }
                var rect = RectangleF.FromLTRB(_left, _top, _right + 1, _bottom + 1);
                Log(_logKeys[5], string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\t{2}\t{3}", rect.X, rect.Y, rect.Width, rect.Height));
                return rect;
            }
        }

        /// <summary>
        /// deltaDX/deltaDY: mean marker offset from the image centre, turn unit: half the horizontal swing of the
        /// marker, circulation: index of the image where the marker is rightmost; lengths in pixels * pixelSize * 1000.
        /// Returns the share of images with marker.
        /// </summary>
        public double GetSensorCalibrationResults(ref int deltaTurnUnitOffset, ref int deltaCirculationOffset, ref int deltaDX, ref int deltaDY, float pixelSize)
        {
            lock (_markers)
            {
                var found = _markers.Where(m => m.Value.HasValue).ToList();
                if (found.Count == 0)
                {
                    return 0;
                }
                double scale = pixelSize * 1000.0;
                double meanU = found.Average(m => m.Value.Value.X), meanV = found.Average(m => m.Value.Value.Y);
                float minU = found.Min(m => m.Value.Value.X), maxU = found.Max(m => m.Value.Value.X);
                deltaDX = (int)Math.Round((meanU - (_width - 1) / 2.0) * scale);
                deltaDY = (int)Math.Round((meanV - (_height - 1) / 2.0) * scale);
                deltaTurnUnitOffset = (int)Math.Round((maxU - minU) / 2.0 * scale);
                deltaCirculationOffset = found.First(m => m.Value.Value.X == maxU).Key;
                return (double)found.Count / _markers.Count;
            }
        }

        public byte[] GetLog(string key)
        {
            lock (_markers)
            {
                return _logs.TryGetValue(key, out StringBuilder log) ? Encoding.UTF8.GetBytes(log.ToString()) : new byte[0];
            }
        }

        private void Log(string key, string line)
        {
            _logs[key].AppendLine(line);
        }

        public void Dispose()
        {
            lock (_markers)
            {
                _markers.Clear();
            }
        }
    }
}
