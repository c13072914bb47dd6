using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Reco3.Tests
{
    public class SinkAndAlignmentPluginTests
    {
        private const string Ns = "Evvovik.DataProcessing.Plugins.";

        [Fact]
        public void DICOMDataSinkWritesOnePart10FilePerUshortImage()
        {
            var begin = new RecordingBeginV2();
            begin.Image.TakeDate = "2024-01-31";
            begin.Image.TakeTime = "14:25:30";
            var meta = new Dictionary<string, object>
            {
                { "RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(begin)) },
                { "RecordingDataEndBlob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingEnd>.SerializeToBlob(new RecordingEnd { Dose = new RecordingEnd.DoseType() })) },
            };
            var pixels = Enumerable.Range(1, 12).Select(i => (ushort)i).ToArray();
            var image = new ProjectionImage<ushort>(4, 3, pixels);
            using var chain = new PluginChain(meta, ("dicom", Ns + "DICOMDataSink.DICOMDataSink", XElement.Parse("<Params><StorageMode>SINGLEFRAME</StorageMode></Params>")));

            // a float image is not a DICOM object and is dropped
            var results = chain.Run(image, new ProjectionImage<float>(2, 2));

            var result = Assert.Single(results);
            Assert.Equal(DataObjectResultType.DICOM_FILE, result.DataType);
            byte[] file = result.DataBytes;
            Assert.Equal("DICM", Encoding.ASCII.GetString(file, 128, 4));
            byte[] rows = { 0x28, 0, 0x10, 0, (byte)'U', (byte)'S', 2, 0, 3, 0 };
            Assert.Contains(Enumerable.Range(0, file.Length - rows.Length), i => file.Skip(i).Take(rows.Length).SequenceEqual(rows));
            Assert.Equal(pixels.SelectMany(BitConverter.GetBytes), file.Skip(file.Length - 24));
        }

        [Fact]
        public void AlignmentOptimizerForwardsProjectionsThenTheSlabSlice()
        {
            // a flat projection has no edge: the initial rotation is kept and reported
            var projection = new ProjectionImage<float>(4, 4);
            using var chain = new PluginChain(("align", Ns + "AlignmentOptimizer.AlignmentOptimizer", new XElement("Params")), ("sink", "EchoDataSink", null));

            var outputs = chain.Run(projection).Select(r => r.DataObject).ToArray();

            Assert.Equal(2, outputs.Length);
            Assert.Same(projection, outputs[0]);
            Assert.IsAssignableFrom<IVolumeSlice<float>>(outputs[1]);
            Assert.Contains(chain.Errors, e => e.Contains("no edge found in EdgeROI"));
        }
    }
}
