using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class ImageContainerDataSinkTests
    {
        private const string Sink = "Evvovik.DataProcessing.Plugins.ImageContainerDataSink.ImageContainerDataSink";

        [Fact]
        public void ImageContainerDataSinkWritesContainerOfImage()
        {
            var baseDir = Directory.CreateTempSubdirectory("ics").FullName;
            var parameters = XElement.Parse("<Params><TargetDir>out</TargetDir><MemoryOnly>false</MemoryOnly></Params>");
            using var chain = new PluginChain(new Dictionary<string, object> { { "baseDirectory", baseDir } }, ("ics", Sink, parameters));

            // The pixel 0x0302 is stored little-endian, as the bytes 2, 3.
            var result = Assert.Single(chain.Run(new ProjectionImage<ushort>(2, 1, new ushort[] { 1, 0x0302 })));

            Assert.Equal(DataObjectResultType.IMAGE_CONTAINER, result.DataType);
            var bytes = (byte[])result.DataObject;
            var container = XmlHelper<ImageContainer>.DeserializeFromBlob(bytes);
            Assert.Equal(new byte[] { 1, 0, 2, 3 }, container.PixelData);
            var info = XmlHelper<ImageMetaData>.DeserializeFromBlob(container.MetaData.Single(m => m.Key == MetaDataKind.GeneralImageMetaData).Value);
            // Stride 4 is 2 pixels × 2 bytes.
            Assert.Equal(4, info.Stride);
            Assert.Equal(MediaClassification.Void, info.MediaClassification);
            // The file counter here starts at 0001 and the name has no extension.
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(baseDir, "out", "ImgContainer_0001")));
        }

        [Fact]
        public void ImageContainerDataSinkWritesVolumeSlicesThenMetaDataAndDropsOtherTypes()
        {
            using var chain = new PluginChain(("ics", Sink, null));

            // A volume of depth 2 gives one slice per depth step and then one metadata result. The
            // float projection gives nothing.
            var results = chain.Run(new Volume<ushort>(2, 2, 2), new ProjectionImage<float>(1, 1));

            Assert.Equal(new[] { DataObjectResultType.VOLUME_SLICE, DataObjectResultType.VOLUME_SLICE, DataObjectResultType.VOLUME_META_DATA },
                results.Select(r => r.DataType));
        }
    }
}
