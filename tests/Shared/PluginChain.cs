using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Server.DPManager;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.Tests.Shared
{
    /// <summary>
    /// Runs plugins as the server does: DPChainBuilder loads them from out/Plugins and builds the chain from a
    /// FilterChain XML; every result, error and data-complete of the chain is collected.
    /// </summary>
    public sealed class PluginChain : IDisposable
    {
        public readonly ConcurrentQueue<DataAvailableEventArguments> Results = new ConcurrentQueue<DataAvailableEventArguments>();
        public readonly ConcurrentQueue<string> Errors = new ConcurrentQueue<string>();
        public readonly DPMetaDataStorage MetaData = new DPMetaDataStorage();
        public DPChainBuilder Builder { get; }
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();
        private readonly string _last;

        public static string PluginDir
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "out", "Plugins")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "out", "Plugins");
            }
        }

        /// <summary>
        /// components: (name, classname, Params element or null) in chain order; each one's successor is the next.
        /// </summary>
        public PluginChain(params (string name, string classname, XElement parameters)[] components)
            : this(new Dictionary<string, object>(), components) { }

        public PluginChain(IDictionary<string, object> globalMetaData, params (string name, string classname, XElement parameters)[] components)
        {
            foreach (var entry in globalMetaData)
            {
                MetaData.SetMetaData(entry.Key, entry.Value);
            }
            _last = components.Last().name;
            var list = new XElement("ComponentList");
            for (int i = 0; i < components.Length; i++)
            {
                var c = components[i];
                var parameters = c.parameters ?? new XElement("Params");
                parameters.Name = "Params";
                var successors = new XElement("Successors");
                if (i + 1 < components.Length)
                {
                    successors.Add(new XElement("ChainElement", components[i + 1].name));
                }
                list.Add(new XElement("Component", new XAttribute("name", c.name), new XAttribute("classname", c.classname), parameters, successors));
            }
            var xml = new XElement("FilterChain", new XAttribute("ConfigVersion", "1"), new XAttribute("ChainName", "test"),
                new XElement("Start", components[0].name), list,
                new XElement("GlobalParameter", new XElement("DefaultTaskNo", 1)));

            Builder = new DPChainBuilder(PluginDir, MetaData);
            Builder.RegisterOnDataAvailable((s, e) => Results.Enqueue(e));
            Builder.RegisterOnErrorHandler((s, e) => Errors.Enqueue(e.ToString()));
            Builder.RegisterOnDataCompleteHandler((s, e) => { if (((IDPComponent)s).GetUniqueName() == _last) _completed.Set(); });
            Builder.Initialize(new ChainConfig(new DPOrder("test", xml.ToString(), false)));
        }

        /// <summary>
        /// Hands the inputs to the start component, signals data complete and waits until the last component completes.
        /// </summary>
        public List<DataAvailableEventArguments> Run(params object[] inputs)
        {
            foreach (var input in inputs)
            {
                Builder.StartComponent.ProcessDataObject(null, input);
            }
            Builder.StartComponent.DataComplete(null);
            if (!_completed.Wait(60000))
            {
                throw new TimeoutException("chain did not complete; errors: " + string.Join("; ", Errors));
            }
            return Results.ToList();
        }

        public void Dispose()
        {
            foreach (var component in Builder.Chain.Values)
            {
                component.Release();
            }
        }
    }
}
