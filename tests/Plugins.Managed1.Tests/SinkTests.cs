using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed1.Tests
{
    public class SinkTests
    {
        private const string Echo = "Evvovik.DataProcessing.Plugins.Utilities.EchoDataSink";

        [Fact]
        public void SIMWriterDataSink_WritesASimThatTheReaderReadsBack()
        {
            // Each test gets its own temp directory as baseDirectory. TargetDir "out" is resolved
            // under it, as the path read back below shows.
            var dir = Directory.CreateTempSubdirectory("simsink").FullName;
            var parameters = XElement.Parse("<Params><MemoryOnly>false</MemoryOnly><TargetDir>out</TargetDir><ImageBaseName>img</ImageBaseName>" +
                "<StorageMode>SINGLEFRAME</StorageMode><FrameCount>1</FrameCount><ResultType>PROJECTION</ResultType></Params>");
            using var chain = new PluginChain(new Dictionary<string, object> { { "baseDirectory", dir } }, ("sim", "SIMWriterDataSink", parameters));
            var pixels = new ushort[] { 0, 1, 2, 300, 4000, 65535 };

            // Two inputs give a single result, so the byte array produces no result.
            var results = chain.Run(new BasicImage<ushort>(3, 2, pixels), new byte[] { 1 });

            Assert.Equal(DataObjectResultType.PROJECTION, Assert.Single(results).DataType);
            // The file name is the base name plus a four-digit counter that starts at 0000.
            var read = Assert.IsAssignableFrom<IImage<ushort>>(new SIMReader(File.ReadAllBytes(Path.Combine(dir, "out", "img_0000.sim"))).GetPart(0));
            Assert.Equal((3, 2), (read.Width, read.Height));
            Assert.Equal(pixels, read.Data);
        }

        [Fact]
        public void SIMWriterDataSink_WritesEachSliceOfAStackToItsOwnFile()
        {
            var dir = Directory.CreateTempSubdirectory("simstack").FullName;
            var parameters = XElement.Parse("<Params><MemoryOnly>false</MemoryOnly><TargetDir>out</TargetDir><ImageBaseName>img</ImageBaseName>" +
                "<StorageMode>SINGLEFRAME</StorageMode><FrameCount>1</FrameCount><ResultType>PROJECTION</ResultType></Params>");
            using var chain = new PluginChain(new Dictionary<string, object> { { "baseDirectory", dir } }, ("sim", "SIMWriterDataSink", parameters));
            var stack = new BasicImageStack<ushort, BasicImage<ushort>, IImage<ushort>>(new[] { new BasicImage<ushort>(1, 1, new ushort[] { 7 }), new BasicImage<ushort>(1, 1, new ushort[] { 9 }) });

            chain.Run(stack);

            // The second slice lands in img_0001, so every slice advances the file counter.
            var second = (IImage<ushort>)new SIMReader(File.ReadAllBytes(Path.Combine(dir, "out", "img_0001.sim"))).GetPart(0);
            Assert.Equal(new ushort[] { 9 }, second.Data);
        }

        [Fact]
        public void SIMWriterDataSink_RejectsDicomdirMode()
        {
            var parameters = XElement.Parse("<Params><StorageMode>DICOMDIR</StorageMode></Params>");

            // The mode is rejected while the chain is built. The component's message arrives as
            // the inner exception.
            var error = Assert.Throws<System.InvalidOperationException>(() => new PluginChain(("sim", "SIMWriterDataSink", parameters)));

            Assert.Contains("DICOMDIR", error.InnerException.Message);
        }

        private static XElement CombineParams(string extra = "")
        {
            // NoCombine sets how many images form one group. A border value of 9 makes the border
            // pixels easy to spot, and Normalize off keeps the raw values.
            return XElement.Parse("<Params><NoCombine>2</NoCombine><AddBorder>true</AddBorder><BorderValue>9</BorderValue><Normalize>false</Normalize>" + extra + "</Params>");
        }

        [Fact]
        public void ImageCombine_TilesTwoImagesSideBySide()
        {
            using var chain = new PluginChain(("combine", "ImageCombine", CombineParams()), ("sink", Echo, null));

            // Mixed pixel types: the float 5.2 appears as 5 in the ushort result.
            var results = chain.Run(new BasicImage<ushort>(2, 2, new ushort[] { 1, 2, 3, 4 }), new BasicImage<float>(1, 1, new[] { 5.2f }));

            var combined = (IImage<ushort>)Assert.Single(results).DataObject;
            // The width of 4 is 2 pixels, plus 1 border column, plus 1 pixel. The height is the
            // taller image's 2.
            Assert.Equal((4, 2), (combined.Width, combined.Height));
            // the 1x1 image sits in the top row (centred: (2 - 1) / 2 = 0), a border column of 9 between them
            Assert.Equal(new ushort[] { 1, 2, 9, 5, 3, 4, 9, 0 }, combined.Data);
        }

        [Fact]
        public void ImageCombine_CombinesAtMostNoCombineImagesPerGroup()
        {
            using var chain = new PluginChain(("combine", "ImageCombine", CombineParams()), ("sink", Echo, null));

            var results = chain.Run(new BasicImage<ushort>(1, 1, new ushort[] { 1 }), new BasicImage<ushort>(1, 1, new ushort[] { 2 }),
                new BasicImage<ushort>(1, 1, new ushort[] { 3 }));

            // three images at once with NoCombine 2: a group of two, and the rest of one at finish
            Assert.Equal(new[] { new ushort[] { 1, 9, 2 }, new ushort[] { 3 } }, results.Select(r => ((IImage<ushort>)r.DataObject).Data));
        }

        [Fact]
        public void ImageCombine_DynamicPixelSizeRejectsAFirstImageWithoutPixelSize()
        {
            using var chain = new PluginChain(("combine", "ImageCombine", CombineParams("<ServiceDynamicPixelSize>true</ServiceDynamicPixelSize>")), ("sink", Echo, null));

            // A zero pixel size on the first image is what dynamic pixel size mode refuses.
            var results = chain.Run(new BasicImage<ushort>(1, 1, new ushort[] { 1 }) { PixelSize = new PixelSize(0, 0) }, new BasicImage<ushort>(1, 1, new ushort[] { 2 }));

            Assert.Contains(chain.Errors, e => e.Contains("ServiceDynamicPixelSize"));
            // The error is reported, and the single result is a 1-pixel-wide float image, not a
            // tiled pair.
            Assert.Equal(1, ((IImage<float>)Assert.Single(results).DataObject).Width);
        }

        private static Dictionary<string, object> RecordingEnd(long terminationState)
        {
            // The component reads the recording end from this metadata key. Without it, init
            // fails, as the last test shows.
            var end = new RecordingEnd { Dose = new RecordingEnd.DoseType { TerminationStateLong = terminationState } };
            return new Dictionary<string, object> { { "RecordingDataEndBlob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingEnd>.SerializeToBlob(end)) } };
        }

        [Fact]
        public void MetaDataSink_WritesResultsOfItsTypeAndPublishesThem()
        {
            var dir = Directory.CreateTempSubdirectory("metasink").FullName;
            var meta = RecordingEnd((long)P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK);
            meta["baseDirectory"] = dir;
            using var chain = new PluginChain(meta, ("meta", "MetaDataSink", XElement.Parse("<Params><MemoryOnly>false</MemoryOnly><TargetDir>xml</TargetDir></Params>")));
            var xml = System.Text.Encoding.UTF8.GetBytes("<a/>");

            var results = chain.Run(new BasicResult(xml, DataObjectResultType.XML_DOCUMENT));

            Assert.Equal(xml, (byte[])Assert.Single(results).DataObject);
            // This file counter has three digits and starts at 000, unlike the four digits of the
            // SIM writer.
            Assert.Equal(xml, File.ReadAllBytes(Path.Combine(dir, "xml", "Xml_000.xml")));
        }

        [Fact]
        public void MetaDataSink_WithoutRecordingEndReportsAbnormalTermination()
        {
            using var chain = new PluginChain(("meta", "MetaDataSink", null));

            // the failed init drops the component's jobs, and the chain still completes
            var results = chain.Run(new BasicResult(new byte[] { 1 }, DataObjectResultType.XML_DOCUMENT));

            Assert.Contains(chain.Errors, e => e.Contains("RecordingDataEnd not found"));
            Assert.Empty(results);
        }
    }
}
