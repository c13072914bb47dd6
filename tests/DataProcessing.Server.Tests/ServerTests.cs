using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Schema;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.DPManagerServer;
using Evvovik.DataProcessing.Server.DPManager;
using Evvovik.DataProcessing.Server.DPManagerFactory;
using Evvovik.DataProcessing.Server.Interfaces;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Xunit;

namespace DataProcessing.Server.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// The inputs have distinct lengths and contents, so each echoed result can be matched to
        /// its input.
        /// </summary>
        private static readonly byte[][] Inputs = { new byte[] { 1, 2 }, new byte[] { 3 }, new byte[] { 4, 5, 6 } };

        [Fact]
        public void ChainBuilder_BuildsForwardToEcho_ReturnsEveryObjectAndCompletes()
        {
            var builder = new DPChainBuilder(TestChains.PluginDir, new DPMetaDataStorage());
            var results = new ConcurrentQueue<DataAvailableEventArguments>();
            var sinkCompleted = new ManualResetEventSlim();
            builder.RegisterOnDataAvailable((s, e) => results.Enqueue(e));
            // The handler fires for every component, but only the sink's completion means all data
            // has passed through.
            builder.RegisterOnDataCompleteHandler((s, e) => { if (((IDPComponent)s).GetUniqueName() == "sink") sinkCompleted.Set(); });

            builder.Initialize(new ChainConfig(new DPOrder("echo", TestChains.EchoChain, false)));
            foreach (var input in Inputs)
            {
                builder.StartComponent.ProcessDataObject(null, input);
            }
            builder.StartComponent.DataComplete(null);

            Assert.True(sinkCompleted.Wait(20000));
            // The echo chain has two components: the forwarder and the sink.
            Assert.Equal(2, builder.Chain.Count);
            Assert.All(results, r => Assert.Equal(DataObjectResultType.BYTE_ARRAY, r.DataType));
            Assert.Equal(Inputs.Length, results.Count);
            // The chain passes the arrays through by reference, not as copies.
            Assert.All(Inputs, input => Assert.Contains(results, r => ReferenceEquals(r.DataObject, input)));
            // Each component is released so its workers stop before the next test.
            foreach (var component in builder.Chain.Values)
            {
                component.Release();
            }
        }

        [Fact]
        public async Task DPManagerServer_RunsChain_ResultsReadThroughFileBackedMap()
        {
            var server = new DPManager_Server(TestChains.PluginDir, "Info", 1033);
            server.OnStatusChange += (s, state) => { };
            var results = new ConcurrentQueue<(MMFAvailable Info, byte[] Data)>();
            server.OnDataAvailable += (s, info) =>
            {
                // The file is opened read-only at the notified offset and size. The map is
                // disposed before the acknowledgement, which deletes the file.
                using (var mmf = MemoryMappedFile.CreateFromFile(ServerStatics.GetMMFPath(info.Id), FileMode.Open, null, 0, MemoryMappedFileAccess.Read))
                using (var view = mmf.CreateViewAccessor(info.Offset, info.Size, MemoryMappedFileAccess.Read))
                {
                    var data = new byte[info.Size];
                    view.ReadArray(0, data, 0, data.Length);
                    results.Enqueue((info, data));
                }
            };

            Assert.Equal(DPState.DP_INITIALIZED, server.Initialize(new DPOrder("echo", TestChains.EchoChain, false)).DPState);
            foreach (var input in Inputs)
            {
                await server.ProcessData(FileType.FILE_TYPE_RAWIMAGEDATA, input);
            }
            Assert.Equal(DPState.DP_DATACOMPLETE, (await server.DataComplete()).DPState);

            // the chain xml and the three echoed inputs
            for (int i = 0; i < 200 && results.Count < Inputs.Length + 1; i++)
            {
                await Task.Delay(100);
            }
            // The chain xml result is filtered out, leaving only the echoed byte arrays.
            var echoed = results.Where(r => r.Info.Type == FileType.FILE_TYPE_BYTE_ARRAY).Select(r => r.Data).ToList();
            Assert.Equal(Inputs.Length, echoed.Count);
            Assert.All(Inputs, input => Assert.Contains(echoed, e => e.SequenceEqual(input)));

            foreach (var result in results)
            {
                await server.AcknowledgeData(result.Info.Id);
                // Acknowledging a result removes its backing file.
                Assert.False(File.Exists(ServerStatics.GetMMFPath(result.Info.Id)));
            }
            Assert.Equal(DPState.DP_RELEASED, (await server.Release()).DPState);
        }

        [Fact]
        public async Task LegacyDPManager_RunsChain_InFileNameOrder()
        {
            var manager = (DPManager)DPManagerFactory.Create(new SystemOptions(1, 1), TestChains.PluginDir);
            // Setting both requirements to zero keeps the resource check from refusing the run on
            // a small test machine.
            manager.RessourceChecker.MemoryRequiredGB = 0;
            manager.RessourceChecker.DiskSpaceRequiredGB = 0;
            var statusHandler = (DPStatusHandler)manager.GetStatusHandler();
            var results = new ConcurrentQueue<DataAvailableEventArguments>();
            var allDataComplete = new ManualResetEventSlim();
            statusHandler.NewData += (s, e) => results.Enqueue(e);
            statusHandler.AllDataComplete += (s, e) => allDataComplete.Set();

            await manager.Initialize(DPManagerFactory.ConvertFromChain("echo", TestChains.EchoChain, false));
            Assert.Empty(statusHandler.GetSummaryStatus().Errors);
            // frames arrive out of order; the trailing digits of the file name give the order
            manager.ProcessDataPackage(Inputs[2], PackageType.ImageData, "frame2");
            manager.ProcessDataPackage(Inputs[0], PackageType.ImageData, "frame0");
            manager.ProcessDataPackage(Inputs[1], PackageType.ImageData, "frame1");
            manager.DataComplete();

            Assert.True(allDataComplete.Wait(20000));
            // NewData comes in no particular order; the uid counts the results up
            var echoed = results.Where(r => r.DataType == DataObjectResultType.BYTE_ARRAY).OrderBy(r => r.UID).Select(r => r.DataObject).ToList();
            // Assert.Equal compares element by element, so this checks the order frame0, frame1,
            // frame2.
            Assert.Equal(Inputs, echoed);
            manager.ReleaseBlocking();
        }

        [Fact]
        public void ChainConfig_WrittenAndReadBack_ConformsToScheme()
        {
            var sink = new ComponentConfig("sink", null, "EchoDataSink");
            var start = new ComponentConfig("fwd", null, "Evvovik.DataProcessing.Plugins.Utilities.ForwardData");
            start.AddSuccessor(sink);
            var config = new ChainConfig(start, "echo");
            config.AddGlobalParameter("DefaultTaskNo", "1");
            // Each run gets a fresh temporary subdirectory, so a file left by an earlier run
            // cannot be read back.
            var path = Path.Combine(Directory.CreateTempSubdirectory("chain").FullName, "echo.xml");

            config.WriteXML(path);
            var read = new ChainConfig(new DPOrder("echo", File.ReadAllText(path), false));

            Assert.True(read.CheckConformance(null));
            Assert.Equal("sink", read.StartComponent.Successors.Single().Name);
            Assert.Equal("EchoDataSink", read.ComponentList.Single(c => c.Name == "sink").ClassName);
            Assert.Equal("1", read.GlobalParameter.Single(p => p.Key == "DefaultTaskNo").Value);
            // a chain without start component does not conform
            var noStart = File.ReadAllText(path).Replace("<Start>fwd</Start>", "");
            Assert.Throws<XmlSchemaValidationException>(() => new ChainConfig(new DPOrder("echo", noStart, false)));
        }

        [Fact]
        public void ChainConfig_WithoutTheOptionalGlobalParameter_IsRead()
        {
            // Removing the GlobalParameter element must still give a readable chain with an empty
            // parameter list.
            var xml = TestChains.EchoChain.Replace("<GlobalParameter><DefaultTaskNo>1</DefaultTaskNo></GlobalParameter>", "");

            var read = new ChainConfig(new DPOrder("echo", xml, false));

            Assert.Equal("sink", read.StartComponent.Successors.Single().Name);
            Assert.Empty(read.GlobalParameter);
        }

        [Theory]
        [InlineData(1e9, 0)]
        [InlineData(0, 1e9)]
        public void RessourceChecker_RefusesRun_WhenMemoryOrDiskShort(double memoryGB, double diskGB)
        {
            // Free disk space is checked on the temp directory given here.
            var checker = new DPRessourceChecker(new DPLanguageManager(new DPMetaDataStorage()), Path.GetTempPath())
            {
                MemoryRequiredGB = memoryGB,
                DiskSpaceRequiredGB = diskGB
            };
            Assert.Throws<DataProcessingI18nException>(() => checker.Check());
        }

        [Fact]
        public void ChainBuilder_UnknownClassname_IsReported()
        {
            var builder = new DPChainBuilder(TestChains.PluginDir, new DPMetaDataStorage());
            IErrorMessage reported = null;
            builder.RegisterOnErrorHandler((s, e) => reported = e);

            var order = new DPOrder("echo", TestChains.Chain("Evvovik.DataProcessing.Plugins.Utilities.ForwardData", "NoSuchSink"), false);
            var ex = Assert.Throws<DataProcessingException>(() => builder.Initialize(new ChainConfig(order)));

            Assert.Contains("NoSuchSink", ex.Message);
            // The error is both thrown and reported to the handler with FATAL severity.
            Assert.Equal(LogLevel.FATAL, reported.Severity);
        }

        [Fact]
        public void ChainBuilder_AmbiguousClassname_IsRefused()
        {
            var builder = new DPChainBuilder(TestChains.TestPluginDir(), new DPMetaDataStorage());
            // The short name "TwinComponent" matches classes in two namespaces, so the build must
            // refuse it and name the other candidate.
            var order = new DPOrder("twins", TestChains.Chain("TwinComponent", "DataProcessing.Server.Tests.First.TwinComponent"), false);

            var ex = Assert.Throws<DataProcessingException>(() => builder.Initialize(new ChainConfig(order)));

            Assert.Contains("DataProcessing.Server.Tests.Second.TwinComponent", ex.Message);
        }

        [Fact]
        public void ChainBuilder_ComponentErrorDuringInitialize_AbortsBuild()
        {
            var builder = new DPChainBuilder(TestChains.TestPluginDir(), new DPMetaDataStorage());
            IErrorMessage reported = null;
            builder.RegisterOnErrorHandler((s, e) => reported = e);
            var order = new DPOrder("failing", TestChains.Chain("FailingComponent", "DataProcessing.Server.Tests.First.TwinComponent"), false);

            // The component's own exception comes wrapped in an AggregateException.
            var ex = Assert.Throws<AggregateException>(() => builder.Initialize(new ChainConfig(order)));

            Assert.Contains(ex.InnerExceptions, e => e.Message == "no calibration");
            Assert.Equal(LogLevel.FATAL, reported.Severity);
            // An aborted build leaves no start component behind.
            Assert.Null(builder.StartComponent);
        }
    }
}
