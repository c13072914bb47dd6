using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Corrections1.Tests
{
    public class SpcsCalibrationTests
    {
        private const string Sink = "EchoDataSink";
        private const string Ns = "Evvovik.DataProcessing.Plugins.SPCSFrameCorrections.";

        /// <summary>
        /// Keys the entry with GetMetadataKey(main, sub), so the plugin finds it under the key it
        /// looks up for that type pair.
        /// </summary>
        private static KeyValuePair<string, object> File(CALIB_MAIN_TYPE main, CALIB_SUB_TYPE sub, byte[] data) =>
            new KeyValuePair<string, object>(DeviceCalibrationFile.GetMetadataKey(main, sub),
                new DeviceCalibrationFile(new XMLInfo(main, sub, VendorDeviceID.AJAT_XS150), data));

        /// <summary>
        /// BitConverter writes each float in the machine's byte order, four bytes per value, so
        /// Floats(0.5f) gives a 4-byte file.
        /// </summary>
        private static byte[] Floats(params float[] values) => values.SelectMany(BitConverter.GetBytes).ToArray();

        /// <summary>
        /// Every frame is 2x2, so callers must pass exactly four pixels.
        /// </summary>
        private static ProjectionImage<float> Frame(params float[] pixels) => new ProjectionImage<float>(2, 2, pixels);

        [Fact]
        public void ResidualOffsetCorrectorSubtractsLagOfPreviousFrame()
        {
            // factory coefficient 0.5 for the one preceding frame
            var calibration = new Dictionary<string, object>(new[] { File(CALIB_MAIN_TYPE.DEV_INFO_CALIB, CALIB_SUB_TYPE.SENSOR_CHARACTERISTIC_DATA, Floats(0.5f)) });
            using var chain = new PluginChain(calibration, ("residual", Ns + "ResidualOffsetCorrector", null), ("sink", Sink, null));

            var results = chain.Run(Frame(100, 100, 100, 100), Frame(60, 80, 40, 200));

            Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
            var slices = results.SelectMany(r => Assert.IsAssignableFrom<IImageStack<ushort, IProjectionImage<ushort>>>(r.DataObject).GetSlices()).ToList();
            // The first frame has no predecessor, so nothing is subtracted; it only comes back as
            // ushort.
            Assert.Equal(new ushort[] { 100, 100, 100, 100 }, slices[0].DataView.ToArray());
            // 0.5 * previous 100 = 50 is subtracted: 60 -> 10, 80 -> 30, 200 -> 150, and 40 - 50
            // ends at 0 rather than going negative.
            Assert.Equal(new ushort[] { 10, 30, 0, 150 }, slices[1].DataView.ToArray());
        }

        [Fact]
        public void ResidualOffsetCorrectorLeavesItsOutputFramesOwnedByTheStackAlone()
        {
            var calibration = new Dictionary<string, object>(new[] { File(CALIB_MAIN_TYPE.DEV_INFO_CALIB, CALIB_SUB_TYPE.SENSOR_CHARACTERISTIC_DATA, Floats(0.5f)) });
            using var chain = new PluginChain(calibration, ("residual", Ns + "ResidualOffsetCorrector", null), ("sink", Sink, null));

            var results = chain.Run(Frame(100, 100, 100, 100));

            var slice = Assert.IsAssignableFrom<IImageStack<ushort, IProjectionImage<ushort>>>(Assert.Single(results).DataObject).GetSlice(0);
            // A count of 1 means the stack holds the only reference to the slice.
            Assert.Equal(1, ((IDPDataObject)slice).ReferenceCounter);
        }

        [Fact]
        public void ResponseCorrectorAppliesGainOffsetAndFillsTileSeams()
        {
            // The first four floats act as gain and the last four as offset, which gives the 2 * v
            // + 1 checked below.
            var calibration = new Dictionary<string, object>(new[]
            {
                File(CALIB_MAIN_TYPE.CM_GEN, CALIB_SUB_TYPE.LSQG_CALIB_FILES, Floats(2, 2, 2, 2, 1, 1, 1, 1)),
                File(CALIB_MAIN_TYPE.CM_GEN, CALIB_SUB_TYPE.CS_TILE_MAP, new BlemishMap(2, 2, 0, 0, new[] { 3 }).WriteBlemishMap()),
            });
            using var chain = new PluginChain(calibration, ("response", Ns + "ResponseCorrector", null), ("sink", Sink, null));

            var results = chain.Run(Frame(1, 2, 3, 100));

            // 2 * v + 1, the seam pixel takes the mean of 3, 5 and 7
            var output = Assert.IsAssignableFrom<IImage<float>>(Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 3, 5, 7, 5 }, output.DataView.ToArray());
            Assert.True(chain.Errors.IsEmpty, string.Join("\n", chain.Errors));
        }

        [Fact]
        public void ResponseCorrectorForwardsUnchangedWithoutCalibration()
        {
            using var chain = new PluginChain(("response", Ns + "ResponseCorrector", null), ("sink", Sink, null));
            var input = Frame(1, 2, 3, 4);

            var results = chain.Run(input);

            // Assert.Same requires the very input object to pass through, not a copy.
            Assert.Same(input, Assert.Single(results).DataObject);
            Assert.Equal(new float[] { 1, 2, 3, 4 }, input.DataView.ToArray());
        }
    }
}
