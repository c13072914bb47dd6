using System;
using System.Numerics;
using Evvovik.DataProcessing.Base.Interfaces;
using MathNet.Numerics.IntegralTransforms;

namespace Evvovik.DataProcessing.Plugins.FilterCorrector.Wrapper
{
    /// <summary>
    /// FBP ramp filter, row by row: each row (within its row mask, zero outside) is zero-padded to a power of two
    /// of at least twice the width, multiplied in frequency space by the discrete Ram-Lak ramp times the smoothing
    /// window (cut off at SmoothingFilterValue of Nyquist, divided by the projection/volume ratio) and scaled by
    /// the inverse virtual pixel size.
    /// </summary>
    public class FilterCorrectorWrapper : IDisposable
    {
        private readonly FilterCorrectorParameter _parameter;
        private readonly int _length;

        public FilterCorrectorWrapper(FilterCorrectorParameter parameter, int imageWidth)
        {
            _parameter = parameter;
            _length = 1;
            while (_length < 2 * imageWidth)
            {
                _length *= 2;
            }
        }

        public unsafe bool PushAccessor(IPixelAccessor<float> accessor, int[][,] masks, float[] invPixSizes, float[] projVolRatios)
        {
            int width = accessor.Width;
            if (2 * width > _length)
            {
                return false;
            }
            var row = new Complex[_length];
            for (int z = 0; z < accessor.SliceCount; z++)
            {
                Complex[] filter = CreateFilter(projVolRatios[z]);
                float* slice = (float*)accessor.GetSlicePointer(z);
                var mask = masks?[z];
                for (int v = 0; v < accessor.Height; v++)
                {
                    int start = 0, end = width;
                    if (mask != null && v < mask.GetLength(0))
                    {
                        start = Math.Max(0, mask[v, 0]);
                        end = Math.Min(width, mask[v, 1]);
                    }
                    Array.Clear(row);
                    for (int u = start; u < end; u++)
                    {
                        row[u] = slice[v * width + u];
                    }
                    Fourier.Forward(row, FourierOptions.Matlab);
                    for (int i = 0; i < _length; i++)
                    {
                        row[i] *= filter[i];
                    }
                    Fourier.Inverse(row, FourierOptions.Matlab);
                    for (int u = 0; u < width; u++)
                    {
                        slice[v * width + u] = u >= start && u < end ? (float)(row[u].Real * invPixSizes[z]) : 0f;
                    }
                }
            }
            return true;
        }

        private Complex[] CreateFilter(float projVolRatio)
        {
            // spatial Ram-Lak kernel h(0) = 1/4, h(n odd) = -1/(pi n)^2, placed circularly
            var kernel = new Complex[_length];
            kernel[0] = 0.25;
            for (int n = 1; n < _length / 2; n += 2)
            {
                double h = -1.0 / (Math.PI * Math.PI * n * n);
                kernel[n] = h;
                kernel[_length - n] = h;
            }
            Fourier.Forward(kernel, FourierOptions.Matlab);

            double cutoff = _parameter.SmoothingFilterValue / Math.Max(1f, projVolRatio);
            for (int i = 0; i < _length; i++)
            {
                double f = Math.Min(i, _length - i) / (_length / 2.0);
                kernel[i] = kernel[i].Real * Window(f, cutoff);
            }
            return kernel;
        }

        private double Window(double f, double cutoff)
        {
            if (!_parameter.SmoothingFilterActive || _parameter.FilterType == FilterCorrectorParameter.SmoothingFilterType.SmoothingFilterNone)
            {
                return 1;
            }
            if (cutoff <= 0 || f > cutoff)
            {
                return 0;
            }
            double x = f / cutoff;
            switch (_parameter.FilterType)
            {
                case FilterCorrectorParameter.SmoothingFilterType.SmoothingFilterHanning:
                    return 0.5 + 0.5 * Math.Cos(Math.PI * x);
                case FilterCorrectorParameter.SmoothingFilterType.SmoothingFilterHamming:
                    return 0.54 + 0.46 * Math.Cos(Math.PI * x);
                case FilterCorrectorParameter.SmoothingFilterType.SmoothingFilterBlackman:
                    return 0.42 + 0.5 * Math.Cos(Math.PI * x) + 0.08 * Math.Cos(2 * Math.PI * x);
                case FilterCorrectorParameter.SmoothingFilterType.SmoothingFilterSheppLogan:
                    return x == 0 ? 1 : Math.Sin(Math.PI * x / 2) / (Math.PI * x / 2);
                default:
                    return 1;
            }
        }

        public void Dispose()
        {
        }
    }
}
