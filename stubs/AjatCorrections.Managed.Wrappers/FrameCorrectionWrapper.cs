// Stand-in for the absent native AjatCorrections FrameCorrectionWrapper (vendor frame correction library): per-pixel offset and gain correction of the x-ray frames from the calibration blob of AjatCalibrationWrapper (the calibration.bin entry of the calibration archive), stored with the Offset 50 that AjatFrameCorrector marks them with.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Exception;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Managed.Wrappers
{
    public class FrameCorrectionWrapper
    {
        // AjatFrameCorrector marks every corrected frame with Offset 50: stored value = corrected value + Offset.
        private const int ValueOffset = 50;

        // The entry of the calibration archive (beside its calib.xml) that holds the offset/gain blob.
        public const string CalibrationEntry = "calibration.bin";

        /// <summary>
        /// Offset: the mean of the partial image's dark frames, else the calibration's mean dark frame (first exposure).
        /// Gain: mean signal / per-pixel signal of the calibration; pixels without signal are blemishes, corrected to 0.
        /// Every pixel is stored as corrected value + ValueOffset (the frame's Offset), so the dark level reads 50.
        /// Every stack of the partial image is dismissed afterwards; the blemish map lists the blemish pixels.
        /// </summary>
        public unsafe BlemishMap Process(PartialImage partialImage, byte[] calibration, AjatFrameCorrectorParameter parameter, FFPAjatWrapperSensorParams sensorParams)
        {
            float[] calibDark;
            float[] signal;
            int width;
            int height;
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(calibration)))
                using (var reader = new BinaryReader(archive.GetEntry(CalibrationEntry)?.Open() ?? throw new InvalidDataException("no " + CalibrationEntry + " in calibration archive")))
                {
                    int exposures = reader.ReadInt32();
                    width = reader.ReadInt32();
                    height = reader.ReadInt32();
                    if (exposures < 1)
                    {
                        throw new InvalidDataException("no exposure in calibration");
                    }
                    reader.ReadSingle();
                    reader.ReadSingle();
                    calibDark = ReadFloats(reader, width * height);
                    signal = ReadFloats(reader, width * height);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException)
            {
                throw new AjatDecodeException("Invalid frame correction calibration: " + ex.Message);
            }

            var first = partialImage.FirstXRay;
            if (first.Width != width || first.Height != height)
            {
                throw new AjatXrayFrameException($"Calibration size {width}x{height} does not match frame size {first.Width}x{first.Height}");
            }

            int n = width * height;
            var offset = new double[n];
            var darkStacks = new List<UsedImageStack>(partialImage.StartingDark.Stacks);
            darkStacks.AddRange(partialImage.FinalDark.Stacks);
            int darkCount = 0;
            foreach (var dark in darkStacks)
            {
                var pixels = dark.Lock();
                for (int s = 0; s < pixels.SliceCount; s++, darkCount++)
                {
                    ushort* p = (ushort*)pixels.GetSlicePointer(s);
                    for (int i = 0; i < n; i++)
                    {
                        offset[i] += p[i];
                    }
                }
            }
            for (int i = 0; i < n; i++)
            {
                offset[i] = darkCount > 0 ? offset[i] / darkCount : calibDark[i];
            }

            double mean = 0;
            int valid = 0;
            for (int i = 0; i < n; i++)
            {
                if (signal[i] > 0)
                {
                    mean += signal[i];
                    valid++;
                }
            }
            mean = valid > 0 ? mean / valid : 0;

            var blemishes = new List<int>();
            for (int i = 0; i < n; i++)
            {
                if (signal[i] <= 0)
                {
                    blemishes.Add(i);
                }
            }

            foreach (var xray in partialImage.XRay.Stacks)
            {
                var pixels = xray.Lock();
                for (int s = 0; s < pixels.SliceCount; s++)
                {
                    ushort* p = (ushort*)pixels.GetSlicePointer(s);
                    for (int i = 0; i < n; i++)
                    {
                        double v = (signal[i] > 0 ? (p[i] - offset[i]) * mean / signal[i] : 0) + ValueOffset;
                        p[i] = (ushort)Math.Max(0, Math.Min(ushort.MaxValue, Math.Round(v)));
                    }
                }
            }

            foreach (var stack in darkStacks)
            {
                stack.Dismiss();
            }
            foreach (var stack in partialImage.XRay.Stacks)
            {
                stack.Dismiss();
            }

            return new BlemishMap(width, height, 0, 0, blemishes);
        }

        private static float[] ReadFloats(BinaryReader reader, int count)
        {
            var values = new float[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = reader.ReadSingle();
            }
            return values;
        }
    }
}
