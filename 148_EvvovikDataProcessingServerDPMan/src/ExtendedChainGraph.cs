/*
 * Renders the component chain as a Graphviz diagram. WriteWorkflowGraph works out the output
 * location and has WriteWorkflowGraphToStream write a DOT file there. That DOT file holds a
 * colored legend, one node per component colored by its component interface, and one edge per
 * next-component link. It then runs the external dot executable to turn that file into a PNG.
 * Failures are logged rather than thrown: a missing executable, a type check failure or a process
 * error each stops the work quietly.
 */
namespace Evvovik.DataProcessing.Server.DPManager {
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Dynamic;
	using System.IO;
	using System.Linq;

	using Evvovik.DataProcessing.Base.ComponentTypes;
	using Evvovik.DataProcessing.Tools.Logging;

	public class ExtendedChainGraph {
		private Logger _logger;
		private Dictionary<string, IDPComponent> _chain;
		private string _dotPath;

		/// <summary>
		/// If nothing exists at dotPath, WriteWorkflowGraph returns before writing any file.
		/// </summary>
		public ExtendedChainGraph(Dictionary<string, IDPComponent> chain, string dotPath = @"c:\Program Files (x86)\Graphviz2.30\bin\dot.exe") {
			_logger = new Logger("ChainGraphWriter");
			_chain = chain;
			_dotPath = dotPath;
		}

		public void WriteWorkflowGraph(string outputDir) {
			if (!File.Exists(_dotPath)) {
				_logger.Info("Could not create png workflow graph: dotpath=\"{0}\" not found", _dotPath);
				return;
			}

			// A path whose last part is a file name has that name reused with a .gv extension:
			// "C:\out\chain.png" gives "C:\out\chain.gv". A trailing separator, as in "C:\out\",
			// gives "C:\out\output.gv". "C:\out" without one is read as a file named "out" and
			// gives "C:\out.gv".
			string filename = "output.gv";
			if (Path.GetFileName(outputDir) != string.Empty) {
				filename = Path.GetFileNameWithoutExtension(outputDir) + ".gv";
				outputDir = Path.GetDirectoryName(outputDir);
			}
			System.IO.Directory.CreateDirectory(outputDir);
			string outpath = Path.Combine(
				Path.GetFullPath(outputDir),
				filename);

			_logger.Info("Writing graph viz to \"{0}\"", outpath);

			// The using block closes and flushes the .gv file before dot reads it. If the stream
			// writer reports failure, the partly written file stays and no PNG is produced.
			using (StreamWriter sw = new StreamWriter(outpath)) {
				if (!this.WriteWorkflowGraphToStream(sw)) {
					return;
				}
			}

			var proc = new Process();
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.RedirectStandardOutput = true;
			proc.StartInfo.FileName = _dotPath;
			// With -O, dot names the output after the input with the format appended, here outpath
			// plus ".png".
			proc.StartInfo.Arguments = string.Format("-Tpng \"{0}\" -O", outpath);
			_logger.Debug("StartInfo: FileName=\"{0}\", Arguments=\"{1}\"", proc.StartInfo.FileName, proc.StartInfo.Arguments);
			// Start and WaitForExit block until dot finishes; any exception is logged, not
			// rethrown.
			try {
				proc.Start();
				proc.WaitForExit();
			} catch (System.ComponentModel.Win32Exception e) {
				_logger.Error("Could not create png workflow graph: Win32Exception \"{0}\"", e);
			} catch (Exception e) {
				_logger.Error("Could not create png workflow graph: \"{0}\"", e);
			}
		}

		public bool WriteWorkflowGraphToStream(StreamWriter sw) {
			if (sw == null) {
				throw new ArgumentNullException("sw");
			}

			// Each component must implement exactly one of these five interfaces. The single match
			// selects its fill color from the table below.
			Type[] componentInterfaces = new Type[] {
				typeof(ICorrector),
				typeof(IDataSink),
				typeof(IExtractor),
				typeof(IPostFilter), 
				typeof(IRCU),
			};


			var colors = new System.Collections.Hashtable();
			// Each entry ends with "]; " to close the attribute list that the node line opens.
			colors.Add(typeof(ICorrector).UnderlyingSystemType.Name, "shape=\"record\", style=filled, fillcolor=gray]; ");
			colors.Add(typeof(IDataSink).UnderlyingSystemType.Name, "shape=\"record\", style=filled, fillcolor=green]; ");
			colors.Add(typeof(IExtractor).UnderlyingSystemType.Name, "shape=\"record\", style=filled, fillcolor=gold]; ");
			colors.Add(typeof(IPostFilter).UnderlyingSystemType.Name, "shape=\"record\", style=filled, fillcolor=skyblue]; ");
			colors.Add(typeof(IRCU).UnderlyingSystemType.Name, "shape=\"record\", style=filled, fillcolor=red]; ");

			sw.WriteLine("digraph RekoChain {");

			sw.WriteLine("graph [");
			sw.WriteLine("bgcolor = \"white\"");
			sw.WriteLine("style=\"filled\"");
			sw.WriteLine("];");

			sw.WriteLine("node [");
			sw.WriteLine("fontsize = \"16\"");
			sw.WriteLine("shape = \"ellipse\"");
			sw.WriteLine("style=\"filled\"");
			sw.WriteLine("gradientangle=90");
			sw.WriteLine("];");

			sw.WriteLine("subgraph cluster_0 {");
			sw.WriteLine("label = \"Legend\";");
			sw.WriteLine("style=rounded;");
			sw.WriteLine("color=black;");

			// The legend cluster shows one box per color. The chained edge after it links the five
			// legend nodes in a fixed order.
			sw.WriteLine("node[shape=box, style=filled, fillcolor=gray]; ImageCorrector; ");
			sw.WriteLine("node[shape=box, style=filled, fillcolor=green]; DataSink; ");
			sw.WriteLine("node[shape=box, style=filled, fillcolor=gold]; Extractor; ");
			sw.WriteLine("node[shape=box, style=filled, fillcolor=skyblue]; PostFilter; ");
			sw.WriteLine("node[shape=box, style=filled, fillcolor=red]; RCU; ");
			sw.WriteLine("ImageCorrector -> DataSink -> Extractor -> PostFilter -> RCU [style=invisible, dir=none, len=0.1]");
			sw.WriteLine("}");

			foreach (var entryPair in _chain) {
				var component = entryPair.Value;

				var componentTypes = component.GetType().GetInterfaces().Intersect(componentInterfaces);
				// A component matching none of the interfaces, or more than one, stops the graph.
				// False is returned and the stream is left with a partial digraph.
				if (componentTypes.LongCount() != 1) {
					string assemblyName = _chain[entryPair.Key].GetType().AssemblyQualifiedName;
					_logger.Error("Could not create png workflow graph. Type check failed at component \"{0}\" with key \"{1}\".", assemblyName, entryPair.Key);
					return false;
				}
				Type componentType = componentTypes.First();

				string uniqueName = component.GetUniqueName();
				string typeName = _chain[entryPair.Key].GetType().Name;
				// Graphviz HTML-like label, with the unique name in bold above the concrete type
				// name.
				string label = string.Format(
					"<<table border=\"0\" cellborder=\"0\"><tr><td><b>{0}</b></td></tr><tr><td>{1}</td></tr></table>>",
					uniqueName,
					typeName
					);
				// The quoted unique name serves as the node id, so the edge lines below must use
				// the same string to connect.
				sw.WriteLine("\"{0}\" [ label={1}, {2}", uniqueName, label, colors[componentType.UnderlyingSystemType.Name]);
			}
			sw.WriteLine(string.Empty);

			int id = 0;
			foreach (var entryPair in _chain) {
				var component = entryPair.Value;

				var nextList = component.GetNextComponents();
				// A component with a null list contributes no edges but does not stop the graph.
				if (nextList == null) {
					_logger.Warn("GetNextComponents returned null for component with key \"{0}\".", entryPair.Key);
					continue;
				}
				foreach (var nextComponent in nextList) {
					if (null != nextComponent) {
						sw.WriteLine("\"{0}\" -> \"{1}\" [id = {2}];", component.GetUniqueName(), nextComponent.GetUniqueName(), id);
					}
					// The id advances for null entries too, so a next-list [A, null, B] yields
					// edge ids 0 and 2.
					id++;
				}

			}
			// Closes the digraph opened at the start; true tells WriteWorkflowGraph it may run
			// dot.
			sw.WriteLine("}");
			return true;
		}
	}
}
