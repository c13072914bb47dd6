using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.Utilities;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Xunit;

namespace DataProcessing.Utilities.Tests
{
    public class HUPostFilterAndRebinningTests
    {
        private readonly DPMetaDataStorage _meta = new DPMetaDataStorage();
        private readonly ConcurrentQueue<object> _received = new ConcurrentQueue<object>();
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();

        public HUPostFilterAndRebinningTests()
        {
            _meta.SetMetaData("DefaultTaskNo", 1);
        }

        private void Run(BasicDPComponent component, string paramsXml, object input)
        {
            component.Initialize(component.GetType().Name, paramsXml == null ? null : XElement.Parse(paramsXml), _meta);
            var sink = new EchoDataSink();
            sink.Initialize("sink", null, _meta);
            sink.DataAvailable += (s, e) => _received.Enqueue(e.DataObject);
            sink.DataCompleted += (s, e) => _completed.Set();
            component.RegisterNextComponent(sink);
            component.CountInputChannels();
            component.ProcessDataObject(null, input);
            component.DataComplete(null);
            Assert.True(_completed.Wait(5000), "sink did not complete");
        }

        [Fact]
        public void HUPostFilterConvertsVolumeToShiftedHounsfieldValues()
        {
            var recording = new RecordingBeginV2();
            recording.Position.VolumeAreaLong = (uint)P2K_EO_FCTID_TYPE.VOLUME_6X6;
            _meta.SetMetaData("RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(recording)));
            var volume = new Volume<float>(2, 1, 1);
            volume.GetSlice(0).Data[1] = 1;

            Run(new HUPostFilter(), null, volume);

            // 6x6 parameters: slope 0.5067495, offset 0.07292086, mu water 0.227 * slope + offset
            double slope = 0.5067495f, offset = 0.07292086f, muWater = 0.227f * 0.5067495f + 0.07292086f;
            Func<double, double> hu = v => (v * slope + offset - muWater) / muWater * 1000;
            int shift = Math.Abs((int)(hu(0) + 0.5));
            var output = Assert.IsAssignableFrom<IVolume<ushort>>(Assert.Single(_received));
            Assert.Equal(new[] { (ushort)(hu(0) + shift + 0.5), (ushort)(hu(1) + shift + 0.5) }, output.GetSlice(0).Data);
        }

        [Fact]
        public void RebinningCorrectorAveragesBlocksAndScales()
        {
            var image = new ProjectionImage<ushort>(4, 2, new ushort[] { 1, 3, 10, 20, 5, 7, 30, 40 }) { Roi = new BasicRoi(0, 0, 4, 2) };

            Run(new RebinningCorrector(), "<Params><BinningX>2</BinningX><BinningY>2</BinningY><Factor>2</Factor><Mode>Mean</Mode></Params>", image);

            var output = Assert.IsAssignableFrom<IImage<ushort>>(Assert.Single(_received));
            Assert.Equal(new ushort[] { 8, 50 }, output.Data);
        }
    }
}
