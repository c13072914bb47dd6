// Stand-in for the absent native panoramic reconstruction (C++/CLI FFPanRCUWrapper): shift-and-add of the radiated sensor area of each frame, one pixel further along the track per frame (layer precalculation: 1 + beam shift), averaged per pixel; the gap image marks pixels no frame reached.
using System;
using System.Collections.Generic;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.FFPanRCUInterop;

namespace Evvovik.DataProcessing.Plugins.FFPanRCUWrapper
{
    public class FFPanRCUWrapper : IDisposable
    {
        private FFPanRCUParameter _parameter;
        private int _dcOffset;
        private int _frames;
        private int _x0, _x1, _y0, _y1;
        private float _shift = 1f;
        private double[] _sum;
        private int[] _count;

        public bool InitScanMode(int dcOffset, int sensorWidthPx, int sensorHeightPx, int numberOfExpectedFrames,
            int roiStartX, int roiEndX, int roiStartY, int roiEndY, float diaphragmSigma, float focusDetectorDistance,
            float sensorPixelSize, float sensorBottomZPosition, float tubeBottomZPosition, P2K_EO_FCTID_TYPE programType,
            P2K_EO_FCTID_TYPE tmjAngle, P2K_EO_FCTID_TYPE jawRegion, P2K_EO_FCTID_TYPE jawType, int partialImageNumber, FFPanRCUParameter parameter,
            List<ProjectionMatrix> matrices, List<float[]> sensorPoints, int sensorFrameRate)
        {
            // roiEndX/roiEndY are inclusive (IRoi EndX/EndY)
            if (numberOfExpectedFrames <= 0 || roiEndX < roiStartX || roiEndY < roiStartY)
                return false;
            _dcOffset = dcOffset;
            _frames = numberOfExpectedFrames;
            _x0 = Math.Max(0, roiStartX);
            _x1 = Math.Min(sensorWidthPx, roiEndX + 1);
            _y0 = Math.Max(0, roiStartY);
            _y1 = Math.Min(sensorHeightPx, roiEndY + 1);
            _parameter = parameter;
            Reset();
            return true;
        }

        public void UpdateParameter(FFPanRCUParameter parameter, ref bool paramChanged)
        {
            _parameter = parameter;
            paramChanged = false;
        }

        public bool CreateInitialPreCalcLayerMesh(float scale)
        {
            _shift = scale;
            return true;
        }

        public void CreatePrecalcLayerMesh(float beamShift)
        {
            _shift = Math.Max(0f, 1f + beamShift);
            Reset();
        }

        public void ProcessImage(IPanProjectionImage<float> frame, int imageIndex)
        {
            Add(frame.Width, imageIndex, i => frame.Data[i]);
        }

        public void ProcessImage(IPanProjectionImage<ushort> frame, int imageIndex)
        {
            Add(frame.Width, imageIndex, i => frame.Data[i]);
        }

        public int GetPanImageWidth()
        {
            return (int)Math.Ceiling((_frames - 1) * _shift) + ColumnsUsed(out _);
        }

        public int GetPanImageHeight()
        {
            return _y1 - _y0;
        }

        public void GetPanImage(float[] data, bool chatterMarksAnalysis)
        {
            for (int i = 0; i < data.Length && i < _sum.Length; i++)
                data[i] = _count[i] == 0 ? 0f : (float)(_sum[i] / _count[i]);
        }

        public void GetPanPreCalcImage(float[] data, bool chatterMarksAnalysis)
        {
            GetPanImage(data, chatterMarksAnalysis);
        }

        public void GetGapImage(ushort[] data)
        {
            for (int i = 0; i < data.Length && i < _count.Length; i++)
                data[i] = (ushort)(_count[i] == 0 ? 1 : 0);
        }

        public int GetBiteBlockXPosition()
        {
            return GetPanImageWidth() / 2;
        }

        public int GetBiteBlockYPosition()
        {
            return GetPanImageHeight() / 2;
        }

        public void Dispose()
        {
            _sum = null;
            _count = null;
        }

        private void Reset()
        {
            int size = GetPanImageWidth() * GetPanImageHeight();
            _sum = new double[size];
            _count = new int[size];
        }

        // With beam modifications only the central Beam.Thickness columns (in pixels) of the radiated area are used.
        private int ColumnsUsed(out int first)
        {
            int width = _x1 - _x0;
            first = _x0;
            if (_parameter != null && _parameter.ApplyBeamModifications && _parameter.Beam != null && _parameter.Beam.Thickness >= 1 && _parameter.Beam.Thickness < width)
            {
                first = _x0 + (width - (int)_parameter.Beam.Thickness) / 2;
                width = (int)_parameter.Beam.Thickness;
            }
            return width;
        }

        // imageIndex counts from 1; the first frame of a pass starts a new sum.
        private void Add(int frameWidth, int imageIndex, Func<int, float> pixel)
        {
            if (imageIndex <= 1 || _sum == null)
                Reset();
            int panWidth = GetPanImageWidth();
            int columns = ColumnsUsed(out int first);
            int offset = (int)Math.Round((imageIndex - 1) * _shift);
            for (int y = _y0; y < _y1; y++)
            {
                for (int c = 0; c < columns; c++)
                {
                    int px = offset + c;
                    if (px < 0 || px >= panWidth)
                        continue;
                    int target = (y - _y0) * panWidth + px;
                    _sum[target] += pixel(y * frameWidth + first + c) - _dcOffset;
                    _count[target]++;
                }
            }
        }
    }
}
