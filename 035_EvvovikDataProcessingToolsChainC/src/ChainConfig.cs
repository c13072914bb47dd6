using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ChainConfig
{
	/// <summary>
	/// Class that represents a Chain for the DataProcessing
	/// </summary>
	public class ChainConfig : IChainConfig, IEquatable<IChainConfig>
	{
		/// <summary>
		/// Create a Chain on basis of the StartComponent <b>startComponent</b>. The <b>ComponentList</b> is setup on basis of that Component
		/// </summary>
		/// <param name="startComponent"></param>
		/// <param name="name">Name of Chain</param>
		public ChainConfig(IComponentConfig startComponent , string name)
		{
			// This also rewires the successor lists of the given graph in place.
			SetComponentList(startComponent);
			m_xmlStringEncoding = Encoding.UTF8;
			m_globalParameter = new List<KeyValuePair<string, string>>();
			Name = name;
		}

		/// <summary>
		/// Create a Chain from the XML configuration of the given order
		/// </summary>
		/// <param name="order">IDPOrder whose XML configuration describes the Chain</param>
		public ChainConfig(IDPOrder order)
		{
			m_xmlStringEncoding = Encoding.UTF8;
			ComponentList = new List<IComponentConfig>();
			m_globalParameter = new List<KeyValuePair<string, string>>();

			// Schema validation runs before parsing, so a non-conforming order throws
			// XmlSchemaValidationException and no chain is built.
			CheckConformance(order.XMLConfiguration, null);

			XDocument configXML = XDocument.Parse(order.XMLConfiguration);

			var chain = configXML.Descendants("FilterChain").First();

			var chainNameAttribute = chain.Attribute("ChainName");
			Name = chainNameAttribute != null ? chainNameAttribute.Value : "Unknown";

			// build componentlist without successors
			var components = ComponentList as List<IComponentConfig>;

			// The first pass creates every component first, so a successor that appears later in
			// the document can still be resolved in the second pass.
			foreach (var compXML in configXML.Descendants("Component"))
			{
				var comp = XmlHelper<ComponentConfig>.DeserializeFromXml(compXML);
				components.Add(comp);
			}

			// add successors
			foreach (var compXML in configXML.Descendants("Component"))
			{
				var successorsXML = compXML.Element("Successors");
				if (successorsXML == null)
				{
					continue;
				}

				// Names are matched ignoring case. First throws when nothing matches, so the null
				// check below never triggers.
				var comp = components.Where(x => x.Name.ToLowerInvariant().Equals(compXML.Attribute("name").Value.ToLowerInvariant())).First();
				if (comp == null)
				{
					continue;
				}

                foreach (var successor in successorsXML.Elements("ChainElement"))
				{
					// An unknown successor name throws InvalidOperationException from First.
					var successorComp = components.Where(x => x.Name.ToLowerInvariant().Equals(successor.Value.ToLowerInvariant())).First();
					comp.AddSuccessor(successorComp);
				}
			}


			StartComponent = components.Where(x => x.Name.ToLowerInvariant().Equals(configXML.Element("FilterChain").Element("Start").Value.ToLowerInvariant())).First();

			// Setup GlobalParameter
			var globalParameter = configXML.Root.Element("GlobalParameter")?.Descendants() ?? Enumerable.Empty<XElement>();
			foreach (var globalP in globalParameter)
			{
				// Descendants includes nested elements, so grouped parameters are flattened into
				// local-name and value pairs.
				m_globalParameter.Add(new KeyValuePair<string, string>(globalP.Name.LocalName, globalP.Value));
			}
		}

		/// <summary>
		/// The StartComponent has no Predecessor so that no path from another Component to it is existing (Source)
		/// </summary>
		public IComponentConfig StartComponent { get; private set; }
		/// <summary>
		/// A List of Component that are defined for the Processing-Chain
		/// </summary>
		public IEnumerable<IComponentConfig> ComponentList { get; private set; }
		/// <summary>
		/// GlobalParameter that are independent from an component
		/// (Name, value)
		/// </summary>
		public IEnumerable<KeyValuePair<string, string>> GlobalParameter => m_globalParameter.AsEnumerable();
		/// <summary>
		/// The Chain representatition as XMString for further use
		/// </summary>
		public string XMLString
		{
			get
			{
				// The cached string is cleared by SetComponentList and AddGlobalParameter.
				if(m_xmlString == null)
				{
					GenerateXMLString();
				}
                return m_xmlString;
			}
		}

		public string Name { get; }

		/// <summary>
		/// Adds global parameter to this configuration
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		public void AddGlobalParameter(string key, string value)
		{
			// Duplicate keys are kept and are all written as separate elements.
			m_globalParameter.Add(new KeyValuePair<string, string>(key, value));
			m_xmlString = null;
		}

		/// <summary>
		/// Checks the Conformance of the RecognitionChain defined in the resource RecoChainScheme.xsd
		/// </summary>
		/// <returns>True if valid (conform to scheme) else false</returns>
		public bool CheckConformance(string schemeFileName)
		{
			try
			{
				// Will throw if validation fails
				CheckConformance(XMLString, schemeFileName);
			}
			catch(XmlSchemaValidationException)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Rebuild the entire ChainConfig by the given ComponentList
		/// </summary>
		/// <param name="startComponent">The Component that is the starting point of the Chain</param>
		public void SetComponentList(IComponentConfig startComponent)
		{
			var l = ResolveNoOp(startComponent).ToList();
			// A NoOp start that fans out to several real components is rejected, because a chain
			// needs exactly one start.
			if (l.Count != 1)
				throw new ArgumentException("The given Component List does not have exactly one start");
			StartComponent = l[0];
			// Stripping is done on the original start, so a NoOp start still has its successors
			// relinked before it is dropped.
			ComponentList = BuildStrippedList(startComponent);
			m_xmlString = null;
		}

		/// <summary>
		/// Collect all components reachable from startComponent except the NoOp components,
		///  whose successors replace them in the successor lists
		/// </summary>
		private static IEnumerable<IComponentConfig> BuildStrippedList(IComponentConfig startComponent)
		{
			// Union removes duplicates, so a component reached through several branches is listed
			// only once.
			IEnumerable<IComponentConfig> ret = startComponent is NoOpComponentConfig ? new List<IComponentConfig>() : new List<IComponentConfig>() { startComponent};
			List<IComponentConfig> succ = new List<IComponentConfig>();
			foreach (IComponentConfig sc in startComponent.Successors)
			{
				succ.AddRange(ResolveNoOp(sc));
				ret = ret.Union(BuildStrippedList(sc));
			}
			// Each successor list is replaced by its NoOp-resolved version, so NoOp nodes vanish
			// from the graph.
			startComponent.Successors.Clear();
			startComponent.Successors.AddRange(succ);
			return ret;

		}

		/// <summary>
		/// Collect all real components reachable from this component.
		/// </summary>
		private static IEnumerable<IComponentConfig> ResolveNoOp(IComponentConfig component)
		{
			if (component is NoOpComponentConfig)
			{
				IEnumerable<IComponentConfig> ret = new List<IComponentConfig>();
				foreach (IComponentConfig sucessor in component.Successors)
				{
					// NoOp nodes chained together resolve recursively through to the real
					// components.
					ret = ret.Union(ResolveNoOp(sucessor));
				}
				return ret;
			}
			return new List<IComponentConfig> { component };

		}

		/// <summary>
		/// Rebuild the entire ChainConfig by the Blocks Components
		/// </summary>
		/// <param name="block">A ChainBlock</param>
		public void SetComponentList(IChainBlock block)
		{
			SetComponentList(block.EntryComponent);
		}

		/// <summary>
		/// Serializes the ChainConfigConfigutation into a XML File
		/// </summary>
		/// <param name="path">Absolut filepath including the filename and extension .xml</param>
		public void WriteXML(string path)
		{
			WriteXML(path, out string _);
		}

		/// <summary>
		/// Compares the StartComponent and the ComponentList
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals(IChainConfig other)
		{
			if (other == null) return false;
			// The cast dispatches to the start component's own Equals.
			if (!((IEquatable<IComponentConfig>)this.StartComponent).Equals(other.StartComponent)) return false;
			return this.ComponentList.SequenceEqual(other.ComponentList);
		}

		/// <summary>
		/// Initialize the XML-String Attribute with the representation of the Chain
		/// </summary>
		void GenerateXMLString()
		{
			WriteXML(null, out m_xmlString);
		}

		void WriteXML(string filename, out string xmlString)
		{
			XmlWriterSettings xmlDocSettings = new XmlWriterSettings();
			xmlDocSettings.Indent = true;
			xmlDocSettings.WriteEndDocumentOnClose = true;
			// The stream is read back with the same encoding, so non-ASCII text survives the round
			// trip.
			xmlDocSettings.Encoding = m_xmlStringEncoding; // sonst Test out==in bei umlauten falsch

			using (MemoryStream memStream = new MemoryStream())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(memStream, xmlDocSettings))
				{
					xmlWriter.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"ChainWatcher.xsl\"");
					string nameWoExt = Path.GetFileNameWithoutExtension(filename);
					// With no filename, the chain name supplies the ChainName attribute. For
					// example, Name "Chain.v2" becomes "Chain".
					if (string.IsNullOrEmpty(nameWoExt))
					{
						nameWoExt = Path.GetFileNameWithoutExtension(Name);
					}

					xmlWriter.WriteComment(string.Format("Auto Generated File {0} from DPConfigCreator; {1}; (c) Example Company Ltd", nameWoExt, DateTime.Now));
					xmlWriter.WriteStartElement("FilterChain");
					xmlWriter.WriteAttributeString("ConfigVersion", string.Format("{0}", 1));
					xmlWriter.WriteAttributeString("ChainName", nameWoExt);

					// Writing the StartComponent
					xmlWriter.WriteElementString("Start", StartComponent.Name);

					// Writing Components
					xmlWriter.WriteStartElement("ComponentList");
					foreach (IComponentConfig comp in ComponentList)
					{
						XmlHelper<IComponentConfig>.SerializeToXmlElement(comp).WriteTo(xmlWriter);
					}
					xmlWriter.WriteEndElement();

					// GlobalParameter
					xmlWriter.WriteStartElement("GlobalParameter");
					foreach (var glob in m_globalParameter)
					{
						xmlWriter.WriteElementString(glob.Key, glob.Value);
					}
					xmlWriter.WriteEndElement(); // GlobalParameter End;

					// End FilterChain
					xmlWriter.WriteEndElement();
				}

				// The bytes are written before the string is decoded, so a file and the cached
				// string always have the same content.
				if (filename != null)
				{
					File.WriteAllBytes(filename, memStream.ToArray());
				}

				memStream.Seek(0, SeekOrigin.Begin);

				// The BOM written by UTF8 is detected and skipped, so the string starts at the
				// processing instruction.
				using (StreamReader sReader = new StreamReader(memStream, m_xmlStringEncoding, true))
				{
					xmlString = sReader.ReadToEnd();
				}
			}
		}

		void CheckConformance(string xmlString, string schemeFileName)
		{
			// Load Scheme
			XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
			// An empty name selects the embedded schema. The name is used only for logging.
			if(string.IsNullOrEmpty(schemeFileName))
			{
				xmlSchemaSet.Add(GetSchemaFromRessource());
				schemeFileName = "RecoChainScheme.xsd";
			}
			else
			{
				xmlSchemaSet.Add(string.Empty, schemeFileName);
			}

			var logger = new Logger("XMLConformanceCheck");

			// Validates the xmlString against the schema
			// Throws XmlSchemaValidationException if not conform
			Action<XDocument, XmlSchemaSet, ValidationEventHandler> validate = System.Xml.Schema.Extensions.Validate;
			// Will throw an XmlSchemaValidationException, could be captured by an wraper function
			validate(XDocument.Parse(xmlString), xmlSchemaSet, (sender, e) =>
			{
				logger.Error("Validation Error: {0}", e.Message);
			    // The handler throws on the first warning or error, so validation stops there.
			    throw new XmlSchemaValidationException(e.Message);
			});

			// Exception cancel this Function without returning a Result -> return is reached only if XML conformed to schema
			logger.Debug("XMLString is valid against Scheme \"{0}\"", schemeFileName);
			return;
		}

		XmlSchema GetSchemaFromRessource()
		{
			XmlSchema schema;
			// The resource name must match the default namespace plus the file name, or the stream
			// is null.
			using (var stream = GetType().Assembly.GetManifestResourceStream("Evvovik.DataProcessing.Tools.ChainConfig.RecoChainScheme.xsd"))
				schema = XmlSchema.Read(stream, null);

			return schema;
		}

		readonly List<KeyValuePair<string, string>> m_globalParameter;
		string m_xmlString;
		Encoding m_xmlStringEncoding;
	}
}
