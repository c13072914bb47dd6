/*
 * Checks the Ceph image builder, which wraps a single image with its recording XML into an input
 * object for the next component. In pan mode with one image, the wrapper carries the same image
 * and an XML with empty begin and end elements. More than one image, or Ceph mode without
 * recording data, gives no output and an error.
 */
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.Tests.Shared;
using Xunit;

namespace Plugins.Managed2.Tests
{
    public class CephImageBuilderTests
    {
        private const string Builder = "Evvovik.DataProcessing.Plugins.CephImageBuilder.XmlImageBuilder";

        [Fact]
        public void CephImageBuilderWrapsImageAsNGPreProInput()
        {
            // UsePanMode true selects pan handling, so no recording metadata is required.
            using var chain = new PluginChain(("ceph", Builder, XElement.Parse("<Params><UsePanMode>true</UsePanMode></Params>")),
                ("sink", "EchoDataSink", null));
            var image = new ProjectionImage<ushort>(2, 2, new ushort[4]);

            var result = Assert.Single(chain.Run(image));

            // The wrapper type is only checked by its runtime name, so its members are read
            // through dynamic.
            dynamic input = result.DataObject;
            Assert.Equal("NGPreProComponentInput", result.DataObject.GetType().Name);
            // The wrapper holds the same image instance, not a copy.
            Assert.Same(image, input.Image);
            Assert.True(input.IsPanImage);
            // No recording data was supplied, so the begin and end elements are empty.
            Assert.Equal("<ImgData><ImgBegin></ImgBegin><ImgEnd></ImgEnd></ImgData>", input.Xml);
            Assert.Empty(chain.Errors);
        }

        [Fact]
        public void CephImageBuilderForwardsNothingWhenMoreThanOneImageArrives()
        {
            using var chain = new PluginChain(("ceph", Builder, XElement.Parse("<Params><UsePanMode>true</UsePanMode></Params>")),
                ("sink", "EchoDataSink", null));

            // Two images in one run give no output at all, only an error.
            Assert.Empty(chain.Run(new ProjectionImage<ushort>(2, 2, new ushort[4]), new ProjectionImage<ushort>(2, 2, new ushort[4])));
            Assert.NotEmpty(chain.Errors);
        }

        [Fact]
        public void CephImageBuilderReportsMissingRecordingDataInCephMode()
        {
            // Without parameters pan mode is not set, and no recording metadata is supplied.
            using var chain = new PluginChain(("ceph", Builder, null), ("sink", "EchoDataSink", null));

            Assert.Empty(chain.Run(new ProjectionImage<ushort>(2, 2, new ushort[4])));
            Assert.NotEmpty(chain.Errors);
        }
    }
}
