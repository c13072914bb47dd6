/*
 * Tests for the utility plugins. Each test passes one plugin through Chain, which links it to an
 * EchoDataSink whose DataAvailable and DataCompleted handlers fill _received and set _completed.
 * The test then feeds objects with a null caller and calls Finish, which closes the plugin's only
 * input and waits for the sink. Assertions check which objects arrived and in what order, and what
 * the plugin wrote into the shared _meta store, which some plugins need filled before Chain
 * initializes them.
 */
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
    public class UtilityPluginRoutingTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so these three fields start empty in each
        /// test.
        /// </summary>
        private readonly DPMetaDataStorage _meta = new DPMetaDataStorage();
        private readonly ConcurrentQueue<object> _received = new ConcurrentQueue<object>();
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();

        public UtilityPluginRoutingTests()
        {
            // Chain reads no task count itself; the value is set here so every plugin finds it in
            // the store when Initialize runs.
            _meta.SetMetaData("DefaultTaskNo", 1);
        }

        /// <summary>
        /// Wires component -> EchoDataSink as the chain builder does and counts the input channels.
        /// </summary>
        private T Chain<T>(T component, string paramsXml) where T : BasicDPComponent, new()
        {
            // The component is named after its type, and a null paramsXml passes no parameter
            // element at all.
            component.Initialize(typeof(T).Name, paramsXml == null ? null : XElement.Parse(paramsXml), _meta);
            var sink = new EchoDataSink();
            sink.Initialize("sink", null, _meta);
            sink.DataAvailable += (s, e) => _received.Enqueue(e.DataObject);
            sink.DataCompleted += (s, e) => _completed.Set();
            component.RegisterNextComponent(sink);
            // This is counted after the sink is registered, so the component knows its single
            // input before data arrives.
            component.CountInputChannels();
            return component;
        }

        private static ProjectionImage<ushort> Projection(int index)
        {
            // Only Index differs between these 2 x 2 zero images, so it identifies which ones got
            // through.
            return new ProjectionImage<ushort>(2, 2, new ushort[4]) { Index = index };
        }

        private void Finish(BasicDPComponent component)
        {
            component.DataComplete(null);
            // The wait is bounded, so a plugin that never completes fails the test instead of
            // hanging it.
            Assert.True(_completed.Wait(5000), "sink did not complete");
        }

        [Fact]
        public void SequenceRemoverDropsIndexRangeAndNonProjections()
        {
            var remover = Chain(new SequenceRemover(),
                "<Params><FirstImageIndexToRemove>1</FirstImageIndexToRemove><LastImageIndexToRemove>2</LastImageIndexToRemove></Params>");

            for (int i = 0; i < 4; i++)
                remover.ProcessDataObject(null, Projection(i));
            remover.ProcessDataObject(null, new byte[] { 1 });
            Finish(remover);

            // Indexes 1 and 2 are removed, leaving 0 and 3; the byte array is dropped because it
            // is not a projection. The result is sorted because arrival order is not asserted.
            Assert.Equal(new[] { 0, 3 }, _received.Cast<IProjectionInfo>().Select(p => p.Index).OrderBy(i => i));
        }

        [Fact]
        public void EdgeDetectorForwardsKernelRoiAndReleasesTheVolume()
        {
            // The recording-begin blob must be in the store before Chain initializes the detector.
            _meta.SetMetaData("RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(new RecordingBeginV2())));
            var detector = Chain(new EdgeDetector(), null);
            // a bright 161 x 161 square: edges 161 voxels of 0.25 mm apart, inside the 38..42 mm of a DIN kernel
            var volume = new Volume<float>(200, 200, 1);
            for (int y = 0; y < 200; y++)
                for (int x = 0; x < 200; x++)
                    volume.GetSlice(0).Data[y * 200 + x] = x >= 20 && x < 181 && y >= 20 && y < 181 ? 1000 : 100;

            detector.ProcessDataObject(null, volume);
            Finish(detector);

            Assert.IsAssignableFrom<IRoi>(Assert.Single(_received));
            // A reference count of 0 after processing shows the detector let go of the volume it
            // was given.
            Assert.Equal(0, volume.ReferenceCounter);
        }

        [Fact]
        public void ObjectTaggerTagsDataObjectsAndPassesOthersOn()
        {
            var tagger = Chain(new ObjectTagger(), "<Params><MetaDataKey>IsTagged</MetaDataKey></Params>");
            var bytes = new byte[] { 1, 2 };

            tagger.ProcessDataObject(null, Projection(0));
            tagger.ProcessDataObject(null, bytes);
            Finish(tagger);

            Assert.Equal(2, _received.Count);
            var image = _received.OfType<IDPDataObject>().Single();
            // The image gets true under the configured key IsTagged.
            Assert.Equal(true, _meta.GetMetaData("IsTagged", image.GetMetaDataIndex("IsTagged")));
            // The byte array is not a data object, yet it still reaches the sink untouched.
            Assert.Contains(bytes, _received);
        }

        [Fact]
        public void GatePassesEveryNthPermittedProjectionOnly()
        {
            var gate = Chain(new Gate(),
                "<Params><AccessList><Permit>" +
                "<MyType>Evvovik.DataProcessing.Base.Interfaces.IProjectionInfo, Evvovik.DataProcessing.Base</MyType>" +
                "<PropertyName>index</PropertyName><PropertyValue><string>1</string><string>2</string><string>3</string></PropertyValue>" +
                "</Permit></AccessList><Toggle>2</Toggle></Params>");

            for (int i = 0; i < 5; i++)
                gate.ProcessDataObject(null, Projection(i));
            gate.ProcessDataObject(null, new byte[] { 1 });
            Finish(gate);

            // Indexes 1, 2 and 3 are permitted and Toggle 2 lets every second one pass, so 1 and 3
            // arrive; 0, 4 and the bytes do not.
            Assert.Equal(new[] { 1, 3 }, _received.Cast<IProjectionInfo>().Select(p => p.Index));
        }

        [Fact]
        public void BarrierHoldsOtherObjectsUntilPreferredTypeArrived()
        {
            var barrier = Chain(new Evvovik.DataProcessing.Plugins.Utilities.Barrier(),
                "<Params><PreferredTypes><PreferredType>" +
                "<TypeId>Evvovik.DataProcessing.Base.DataTypes.ProjectionImage`1[System.Single], Evvovik.DataProcessing.Base</TypeId>" +
                "<Count>1</Count></PreferredType></PreferredTypes></Params>");
            var first = new byte[] { 1 };
            var ushortImage = Projection(0);
            var floatImage = new ProjectionImage<float>(2, 2, new float[4]);
            var last = new byte[] { 2 };

            foreach (var item in new object[] { first, ushortImage, floatImage, last })
                barrier.ProcessDataObject(null, item);
            Finish(barrier);

            // The float image is the preferred type with count 1, so it leaves first; the byte
            // arrays and ushort image, held until then, follow in arrival order.
            Assert.Equal(new object[] { floatImage, first, ushortImage, last }, _received.ToArray());
        }
    
        [Fact]
        public void MaterialInformationAppenderTagsUshortVolumesWithTheMaterialXml()
        {
            var appender = Chain(new MaterialInformationAppender(),
                "<Params><Material><StructureOffset>-150</StructureOffset><MaterialParameters><MaterialParameter>" +
                "<DeveloperReadableName>H2O</DeveloperReadableName><MeanGrayValue>972</MeanGrayValue>" +
                "</MaterialParameter></MaterialParameters></Material></Params>");
            var volume = new Volume<ushort>(2, 2, 2);
            var floatVolume = new Volume<float>(2, 2, 2);

            appender.ProcessDataObject(null, volume);
            appender.ProcessDataObject(null, floatVolume);
            Finish(appender);

            // Both volumes are forwarded, but only the ushort one is tagged.
            Assert.Equal(2, _received.Count);
            var xml = XElement.Parse((string)_meta.GetMetaData("materialinformation", volume.GetMetaDataIndex("materialinformation")));
            Assert.Equal("-150", xml.Element("StructureOffset").Value);
            Assert.Equal("H2O", xml.Descendants("DeveloperReadableName").Single().Value);
            // An index of -1 means the float volume carries no materialinformation entry.
            Assert.Equal(-1, floatVolume.GetMetaDataIndex("materialinformation"));
        }

        [Fact]
        public void HUPostFilterConvertsVolumeToShiftedHounsfieldValues()
        {
            var recording = new RecordingBeginV2();
            // The volume area selects the parameter set, here the one for 6x6.
            recording.Position.VolumeAreaLong = (uint)P2K_EO_FCTID_TYPE.VOLUME_6X6;
            _meta.SetMetaData("RecordingDataBeginV2Blob", new DPConvertibleBlob<byte[]>(XmlHelper<RecordingBeginV2>.SerializeToBlob(recording)));
            var volume = new Volume<float>(2, 1, 1);
            volume.GetSlice(0).Data[1] = 1;

            var filter = Chain(new HUPostFilter(), null);
            filter.ProcessDataObject(null, volume);
            Finish(filter);

            // 6x6 parameters: slope 0.5067495, offset 0.07292086, mu water 0.227 * slope + offset
            double slope = 0.5067495f, offset = 0.07292086f, muWater = 0.227f * 0.5067495f + 0.07292086f;
            Func<double, double> hu = v => (v * slope + offset - muWater) / muWater * 1000;
            // hu(0) is about -612, so the shift is 611, which lifts the lowest value to about 0 so
            // that it fits a ushort.
            int shift = Math.Abs((int)(hu(0) + 0.5));
            var output = Assert.IsAssignableFrom<IVolume<ushort>>(Assert.Single(_received));
            Assert.Equal(new[] { (ushort)(hu(0) + shift + 0.5), (ushort)(hu(1) + shift + 0.5) }, output.GetSlice(0).Data);
        }

        [Fact]
        public void RebinningCorrectorAveragesBlocksAndScales()
        {
            var image = new ProjectionImage<ushort>(4, 2, new ushort[] { 1, 3, 10, 20, 5, 7, 30, 40 }) { Roi = new BasicRoi(0, 0, 4, 2) };

            var rebinning = Chain(new RebinningCorrector(), "<Params><BinningX>2</BinningX><BinningY>2</BinningY><Factor>2</Factor><Mode>Mean</Mode></Params>");
            rebinning.ProcessDataObject(null, image);
            Finish(rebinning);

            var output = Assert.IsAssignableFrom<IImage<ushort>>(Assert.Single(_received));
            // Each 2 x 2 block is averaged and then multiplied by Factor 2: (1+3+5+7)/4*2 = 8 and
            // (10+20+30+40)/4*2 = 50.
            Assert.Equal(new ushort[] { 8, 50 }, output.Data);
        }
    }
}
