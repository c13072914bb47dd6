using System;
using System.IO;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace DataProcessing.Server.Tests
{
    /// <summary>
    /// Helpers for server tests: chain XML, the built plugin folder, and a catalog folder holding
    /// this assembly's test plugins.
    /// </summary>
    internal static class TestChains
    {
        /// <summary>
        /// The plugin folder the build copies the DP plugins to (out/Plugins at the repository root)
        /// </summary>
        public static string PluginDir
        {
            get
            {
                // Walks up from the test binaries until an ancestor holds out/Plugins, so the
                // lookup works at any build output depth.
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "out", "Plugins")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "out", "Plugins");
            }
        }

        /// <summary>
        /// Two-component chain: the start component "fwd" forwards to "sink", which has no
        /// successors. Both get empty Params.
        /// </summary>
        public static string Chain(string startClass, string sinkClass)
        {
            return
$@"<FilterChain ConfigVersion=""1"" ChainName=""echo"">
  <Start>fwd</Start>
  <ComponentList>
    <Component name=""fwd"" classname=""{startClass}""><Params /><Successors><ChainElement>sink</ChainElement></Successors></Component>
    <Component name=""sink"" classname=""{sinkClass}""><Params /><Successors /></Component>
  </ComponentList>
  <GlobalParameter><DefaultTaskNo>1</DefaultTaskNo></GlobalParameter>
</FilterChain>";
        }

        public static readonly string EchoChain = Chain("Evvovik.DataProcessing.Plugins.Utilities.ForwardData", "EchoDataSink");

        /// <summary>
        /// A catalog folder holding this test assembly, whose own plugins are below
        /// </summary>
        public static string TestPluginDir()
        {
            // Each call makes a new temp folder holding only a copy of this assembly, so the
            // catalog sees FailingComponent and both TwinComponent classes.
            var dir = Directory.CreateTempSubdirectory("dpcatalog").FullName;
            var self = typeof(TestChains).Assembly.Location;
            File.Copy(self, Path.Combine(dir, Path.GetFileName(self)));
            return dir;
        }
    }

    /// <summary>
    /// Plugin that reports an error while it is initialized
    /// </summary>
    [DPComponent(ComponentType = typeof(FailingComponent), ReqVersion = 1)]
    public class FailingComponent : BasicDPComponent
    {
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            OnError(new DataProcessingException("no calibration"), LogLevel.ERROR, "no calibration");
        }

        public override void DataComplete(IDPComponent caller) { }
        public override void ProcessDataObject(IDPComponent caller, object dataObject) { }
        public override void Release() { }
        public override void Stop() { }
    }
}

namespace DataProcessing.Server.Tests.First
{
    /// <summary>
    /// Same simple class name as Second.TwinComponent, differing only by namespace. Both inherit
    /// the failing Initialize.
    /// </summary>
    [DPComponent(ComponentType = typeof(TwinComponent), ReqVersion = 1)]
    public class TwinComponent : DataProcessing.Server.Tests.FailingComponent { }
}

namespace DataProcessing.Server.Tests.Second
{
    [DPComponent(ComponentType = typeof(TwinComponent), ReqVersion = 1)]
    public class TwinComponent : DataProcessing.Server.Tests.FailingComponent { }
}
