// Stand-in for the absent native AjatCorrections AjatCalibrationWrapper (vendor SPINOS calibration library): per exposure the mean dark frame and the mean dark-corrected X-ray frame, packed as the calibration blob in a calibration archive beside the factory calibration's calib.xml.
using System;
using System.IO;
using System.IO.Compression;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers
{
    public class AjatCalibrationWrapper : IDisposable
    {
        private readonly FFPAjatWrapperCalibrationParams _params;
        private double[][] _dark;
        private double[][] _xray;
        private int[] _darkCount;
        private int[] _xrayCount;
        private int _exposure = -1;
        private bool _xrayPhase;
        private int _processed;
        private int _width;
        private int _height;

        public AjatCalibrationWrapper(byte[] nvram, FFPAjatWrapperCalibrationParams calibrationParams)
        {
            _params = calibrationParams;
        }

        public void CalibrationBegin()
        {
            int n = (int)_params.NumExposures;
            _dark = new double[n][];
            _xray = new double[n][];
            _darkCount = new int[n];
            _xrayCount = new int[n];
        }

        public void CalibrationBeginExposure(int exposureIndex)
        {
            if (_dark == null || exposureIndex < 0 || exposureIndex >= _dark.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(exposureIndex));
            }
            _exposure = exposureIndex;
            _processed = 0;
        }

        public void CalibrationBeginDarkFrames()
        {
            _xrayPhase = false;
        }

        public void CalibrationBeginXRayFrames()
        {
            _xrayPhase = true;
        }

        public unsafe void ProcessFrame(IPixelAccessor<ushort> pixels, IAjatProjectionImage<ushort> frame)
        {
            _width = pixels.Width;
            _height = pixels.Height;
            var sum = _xrayPhase ? (_xray[_exposure] ??= new double[_width * _height]) : (_dark[_exposure] ??= new double[_width * _height]);
            ushort* p = (ushort*)pixels.DataPointer;
            for (int i = 0; i < sum.Length; i++)
            {
                sum[i] += p[i];
            }
            if (_xrayPhase) _xrayCount[_exposure]++; else _darkCount[_exposure]++;
            _processed++;
        }

        public CalibrationExposureResults CalibrationEndExposure()
        {
            return new CalibrationExposureResults
            {
                NumDarkFramesUsed = _darkCount[_exposure],
                NumXrayFramesUsed = _xrayCount[_exposure],
                NumFramesProcessed = _processed,
                SignalStrength = (float)(Mean(_xray[_exposure], _xrayCount[_exposure]) - Mean(_dark[_exposure], _darkCount[_exposure])),
            };
        }

        /// <summary>
        /// The calibration archive: calib.xml of the factory (temperature) calibration archive, when given, and the
        /// blob (FrameCorrectionWrapper.CalibrationEntry): exposure count, width, height, then per exposure kV, mA,
        /// the mean dark frame and the mean X-ray frame minus it (floats).
        /// </summary>
        public byte[] CalibrationBeginCalculate(byte[] temperatureCalibration)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(_dark.Length);
                writer.Write(_width);
                writer.Write(_height);
                for (int e = 0; e < _dark.Length; e++)
                {
                    var xray = _params.Exposure[e].Subexposure[0].AjatXRayParameters;
                    writer.Write(xray.Voltage_kVValue);
                    writer.Write(xray.Current_mAValue);
                    for (int i = 0; i < _width * _height; i++)
                    {
                        writer.Write((float)(_darkCount[e] > 0 ? _dark[e][i] / _darkCount[e] : 0));
                    }
                    for (int i = 0; i < _width * _height; i++)
                    {
                        double dark = _darkCount[e] > 0 ? _dark[e][i] / _darkCount[e] : 0;
                        writer.Write((float)(_xrayCount[e] > 0 ? _xray[e][i] / _xrayCount[e] - dark : 0));
                    }
                }
                writer.Flush();
                var archive = new MemoryStream();
                using (var zip = new ZipArchive(archive, ZipArchiveMode.Create))
                {
                    if (temperatureCalibration != null)
                    {
                        using (var factory = new ZipArchive(new MemoryStream(temperatureCalibration)))
                        using (var xml = factory.GetEntry("calib.xml").Open())
                        using (var target = zip.CreateEntry("calib.xml").Open())
                        {
                            xml.CopyTo(target);
                        }
                    }
                    using (var target = zip.CreateEntry(FrameCorrectionWrapper.CalibrationEntry).Open())
                    {
                        target.Write(stream.ToArray());
                    }
                }
                return archive.ToArray();
            }
        }

        private static double Mean(double[] sum, int count)
        {
            if (sum == null || count == 0)
            {
                return 0;
            }
            double total = 0;
            foreach (var v in sum)
            {
                total += v;
            }
            return total / sum.Length / count;
        }

        public void Dispose()
        {
            _dark = null;
            _xray = null;
        }
    }

    /// <summary>
    /// Stand-in for the vendor library's version query: 0, no vendor library present.
    /// </summary>
    public static class AjatInitializeSPINOSLibraryWrapper
    {
        public static int GetSpinosAPIVersion()
        {
            return 0;
        }
    }
}
