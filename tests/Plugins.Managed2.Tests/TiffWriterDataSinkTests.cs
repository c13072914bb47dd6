using System.IO;
using System.Xml.Linq;
using BitMiracle.LibTiff.Classic;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class TiffWriterDataSinkTests
    {
        private const string Writer = "Evvovik.DataProcessing.Plugins.TiffWriterDataSink.TiffWriterDataSink";
        /// <summary>
        /// The custom tag under which the writer stores its metadata XML.
        /// </summary>
        private const TiffTag XmlTag = (TiffTag)65001;

        [Fact]
        public void TiffWriterWritesTiffThatReadsBackWithXmlTag()
        {
            using var chain = new PluginChain(("tiff", Writer, XElement.Parse("<Params><ImageBaseName>img</ImageBaseName></Params>")));

            // The byte array yields no result.
            var result = Assert.Single(chain.Run(new ProjectionImage<ushort>(2, 2, new ushort[] { 1, 2, 3, 0x0400 }), new byte[] { 1 }));

            Assert.Equal(DataObjectResultType.TIF_IMAGE, result.DataType);
            // The tag extender is global to LibTiff, so the previous one is restored in finally to
            // keep other tests unaffected. The tag is registered as ASCII so GetField can return
            // the XML.
            var parent = Tiff.SetTagExtender(tif =>
                tif.MergeFieldInfo(new[] { new TiffFieldInfo(XmlTag, -1, -1, TiffType.ASCII, FieldBit.Custom, true, false, "EvvovikMetaData") }, 1));
            try
            {
                using var tiff = Tiff.ClientOpen("test", "r", new MemoryStream((byte[])result.DataObject), new TiffStream());
                Assert.Equal(2, tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt());
                Assert.Equal(16, tiff.GetField(TiffTag.BITSPERSAMPLE)[0].ToInt());
                var strip = new byte[8];
                tiff.ReadEncodedStrip(0, strip, 0, strip.Length);
                // Four 16-bit pixels make 8 bytes, little-endian, so 0x0400 reads as 0, 4.
                Assert.Equal(new byte[] { 1, 0, 2, 0, 3, 0, 0, 4 }, strip);
                var xml = XElement.Parse(tiff.GetField(XmlTag)[0].ToString());
                Assert.Equal("MetaData", xml.Name.LocalName);
                Assert.NotNull(xml.Element("RecoXVersion"));
            }
            finally
            {
                Tiff.SetTagExtender(parent);
            }
        }
    }
}
