using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.ShadingExtractor
{
    /// <summary>
    /// Averages the gain (air-scan) frames into the shading matrix; blemish pixels are marked 0.
    /// </summary>
    public class ShadingExtractorWrapper : IDisposable
    {
        private readonly object _lock = new object();
        private double[] _sum;
        private int _count;
        private int[] _blemishOffsets;

        public void ProcessDataObject(IImage<float> image)
        {
            var view = image.DataView;
            lock (_lock)
            {
                if (_sum == null)
                {
                    _sum = new double[view.Count];
                }
                for (int i = 0; i < view.Count; i++)
                {
                    _sum[i] += view.Array[view.Offset + i];
                }
                _count++;
            }
        }

        public void SetBlemishOffsets(int[] blemishOffsets)
        {
            _blemishOffsets = blemishOffsets;
        }

        public void GetShadingMatrix(IImage<float> image)
        {
            var matrix = new float[image.Width * image.Height];
            lock (_lock)
            {
                if (_count > 0)
                {
                    for (int i = 0; i < matrix.Length; i++)
                    {
                        matrix[i] = (float)(_sum[i] / _count);
                    }
                }
            }
            if (_blemishOffsets != null)
            {
                foreach (int offset in _blemishOffsets)
                {
                    matrix[offset] = 0f;
                }
            }
            image.Data = matrix;
        }

        public void Dispose()
        {
            _sum = null;
        }
    }
}
