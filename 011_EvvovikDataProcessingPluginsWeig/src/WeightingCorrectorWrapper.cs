using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.WeightingCorrector
{
    /// <summary>
    /// Cone-beam projection weights, applied in place row by row:
    /// WEIGHT_XG the fan-angle cosine f/sqrt(f²+u²), WEIGHT_COSB the cone-angle cosine sqrt(f²+u²)/sqrt(f²+u²+v²)
    /// (together the FDK cosine weight), WEIGHT_PARKER Parker's short-scan weights, WEIGHT_WESARG / WEIGHT_PARKER_SMOOTH
    /// the same with the transition confined to TransitionZone of each redundant zone (Wesarg et al.),
    /// WEIGHT_SHIFTED_DETECTOR a sin² ramp over the overlap around the central column (Wang).
    /// </summary>
    public class WeightingCorrectorWrapper : IDisposable
    {
        private readonly int _selector;
        private double[] _rotCenter;
        private double[] _axis;
        private double[] _e1;
        private double[] _e2;
        private int _direction;
        private double _delta;
        private float _transitionZone;
        private float _shiftedDetWidth;

        public WeightingCorrectorWrapper(int selector)
        {
            _selector = selector;
        }

        public void Initialize(IProjectionMatrix first, IProjectionMatrix second, IProjectionMatrix secondLast, IProjectionMatrix last,
            double[] rotationCenter, float[] symmetryAxis, double midPlaneZPosition, float transitionZone, float shiftedDetWidth, float principalV)
        {
            _rotCenter = new[] { rotationCenter[0], rotationCenter[1], midPlaneZPosition != 0 ? midPlaneZPosition : (rotationCenter.Length > 2 ? rotationCenter[2] : 0) };
            _axis = Normalize(new double[] { symmetryAxis[0], symmetryAxis[1], symmetryAxis[2] });
            var r = Sub(first.GetFocusPoint().ToArray(), _rotCenter);
            double along = Dot(r, _axis);
            _e1 = Normalize(new[] { r[0] - along * _axis[0], r[1] - along * _axis[1], r[2] - along * _axis[2] });
            _e2 = Cross(_axis, _e1);
            _direction = RawAngle(second) >= 0 ? 1 : -1;
            _transitionZone = transitionZone;
            _shiftedDetWidth = shiftedDetWidth;

            double step = (Angle(second) + Math.Abs(Angle(last) - Angle(secondLast))) / 2;
            double scanRange = Angle(last) + step;
            _delta = (scanRange - Math.PI) / 2;
        }

        public unsafe void ProcessStack(IPixelAccessor<float> accessor, int[][,] rowMasks, IProjectionMatrix[] matrices)
        {
            int width = accessor.Width, height = accessor.Height;
            for (int z = 0; z < accessor.SliceCount; z++)
            {
                float* slice = (float*)accessor.GetSlicePointer(z);
                var matrix = matrices[z];
                matrix.CalcKRT(out double[] k, out _, out _);
                double f = k[0], u0 = k[6], v0 = k[7];
                var c = matrix.Project(_rotCenter);
                double uc = c[0] / c[2];
                double beta = Angle(matrix);
                var mask = rowMasks?[z];
                for (int v = 0; v < height; v++)
                {
                    int start = 0, end = width;
                    if (mask != null && v < mask.GetLength(0))
                    {
                        start = Math.Max(0, mask[v, 0]);
                        end = Math.Min(width, mask[v, 1]);
                    }
                    double dv = v - v0;
                    for (int u = start; u < end; u++)
                    {
                        double du = u - u0;
                        double w = 1;
                        if ((_selector & (int)ConeBeamWeightingMode.WEIGHT_XG) != 0)
                        {
                            w *= f / Math.Sqrt(f * f + du * du);
                        }
                        if ((_selector & (int)ConeBeamWeightingMode.WEIGHT_COSB) != 0)
                        {
                            w *= Math.Sqrt(f * f + du * du) / Math.Sqrt(f * f + du * du + dv * dv);
                        }
                        double gamma = _direction * Math.Atan((u - uc) / f);
                        if ((_selector & 16) != 0 || (_selector & (int)ConeBeamWeightingMode.WEIGHT_WESARG) != 0)
                        {
                            w *= ShortScanWeight(beta, gamma, _transitionZone);
                        }
                        else if ((_selector & (int)ConeBeamWeightingMode.WEIGHT_PARKER) != 0)
                        {
                            w *= ShortScanWeight(beta, gamma, 1);
                        }
                        if ((_selector & (int)ConeBeamWeightingMode.WEIGHT_SHIFTED_DETECTOR) != 0 && _shiftedDetWidth > 0)
                        {
                            double half = _shiftedDetWidth / 2;
                            double x = (uc < width / 2.0 ? u - uc : uc - u) / half;
                            w *= x < -1 ? 0 : x > 1 ? 1 : Square(Math.Sin(Math.PI / 4 * (1 + x)));
                        }
                        slice[v * width + u] *= (float)w;
                    }
                }
            }
        }

        /// <summary>
        /// Redundancy weight of ray (beta, gamma) over a scan of pi + 2 delta; q = 1 gives Parker's weights.
        /// </summary>
        private double ShortScanWeight(double beta, double gamma, double q)
        {
            if (_delta <= 0 || q <= 0)
            {
                return 1;
            }
            double lead = 2 * (_delta - gamma);
            double tail = 2 * (_delta + gamma);
            if (beta < lead)
            {
                return Ramp(beta, lead, q);
            }
            if (beta > Math.PI - 2 * gamma)
            {
                return Ramp(Math.PI + 2 * _delta - beta, tail, q);
            }
            return 1;
        }

        private static double Ramp(double x, double length, double q)
        {
            double from = length * (1 - q) / 2;
            if (x <= from)
            {
                return 0;
            }
            if (x >= from + q * length)
            {
                return 1;
            }
            return Square(Math.Sin(Math.PI / 2 * (x - from) / (q * length)));
        }

        private double Angle(IProjectionMatrix matrix)
        {
            double a = _direction * RawAngle(matrix);
            return a < 0 ? a + 2 * Math.PI : a;
        }

        private double RawAngle(IProjectionMatrix matrix)
        {
            var r = Sub(matrix.GetFocusPoint().ToArray(), _rotCenter);
            return Math.Atan2(Dot(r, _e2), Dot(r, _e1));
        }

        private static double Square(double x) => x * x;

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static double[] Normalize(double[] a)
        {
            double n = Math.Sqrt(Dot(a, a));
            return new[] { a[0] / n, a[1] / n, a[2] / n };
        }

        public void Dispose()
        {
        }
    }
}
