/*
 * Describes one configured processing component by its name, class name, XML parameter element and
 * ordered successor list, and reads and writes itself as a Component XML element. AddSuccessor
 * adds links but refuses one that would close a two-step cycle by name. The static helpers use it
 * to grow a linear chain while filling a list. Equality compares names and successor membership.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ChainConfig
{
	[XmlRoot(ElementName="Component")]
	public class ComponentConfig : IComponentConfig, System.IEquatable<IComponentConfig>, IXmlSerializable
	{
		#region Constructor
		
		public ComponentConfig()
		{
			Name = string.Empty;
			Parameter = null;
			ClassName = string.Empty;
			Successors = new List<IComponentConfig>();
		}

		/// <param name="classType">Only the name of the class is serialized, so that the class must be in the local assembly</param>
		public ComponentConfig(string name, XElement parameter, Type classType)
		{
			Name = name;
			Parameter = parameter;
			// Type.ToString gives the namespace-qualified type name; with a null type, ClassName
			// is left unset.
			if (classType != null) ClassName = classType.ToString();
			Successors = new List<IComponentConfig>();
		}

		public ComponentConfig(string name, XElement parameter, string classname)
		{
			this.Name = name;
			this.Parameter = parameter;
			this.ClassName = classname;
			this.Successors = new List<IComponentConfig>();
		}
		#endregion

		#region Public Methods

		/// <param name="setLastComponent">If true the last Component is set to the current new component,</param>
		public static void AddComponentToChain(IComponentConfig component, ref IComponentConfig lastComponent, List<IComponentConfig> list, bool setLastComponent = true)
		{
			// The start component is a discarded local here, so only the link from lastComponent
			// and the list entry take effect.
			if (lastComponent == null) throw new NullReferenceException("AddComponentToChain: lastComponent is null");
			IComponentConfig startComponent = null;
			AddComponentToChain(component, ref startComponent, ref lastComponent, list,setLastComponent);
		}

		public static void AddComponentToChain(IComponentConfig component, ref IComponentConfig startComponent, ref IComponentConfig lastComponent, List<IComponentConfig> list, bool setLastComponent = true)
		{
			if (startComponent == null)	startComponent = component;
			// A null lastComponent means the component starts the chain and gets no predecessor.
			// The list is appended without a duplicate check.
			if (lastComponent != null) lastComponent.AddSuccessor(component);
			if(setLastComponent)	lastComponent = component;
			list.Add(component);
		}

		public void AddSuccessor(IComponentConfig successor,int position=-1)
		{
			var logger = new Logger(nameof(ComponentConfig));
			// Only the new successor's direct successors are checked, case-insensitively. Adding B
			// to A is refused when B already lists A, and a log entry is written instead of an
			// exception.
			foreach (var s in successor.Successors)
			{
				if (string.Equals(s.Name,this.Name,StringComparison.OrdinalIgnoreCase))
				{
					logger.Warn("Cyclic reference detected: {0} -> {1} -> {2}",Name,successor.Name,s.Name);
                    logger.Error("Not adding {0} to Successor List of {1}",successor.Name,Name);
					return;
				}
			}
			// Position -1 appends. Any index that Insert rejects, such as 5 on a two-element list
			// or -2, also falls back to appending.
			if (position != -1)
			{
				// Exception gets thrown when position is out of range (OutOfRangeException)
				try
				{
					Successors.Insert(position, successor);
				}
				catch (ArgumentOutOfRangeException aoorexc)
				{
                    logger.Warn("ArgumentOutOfRangeException {0}", aoorexc.Message);
                    logger.Warn("Adding {0} to end of List", successor.Name);
					Successors.Add(successor);
				}
			}
			else
			{
                Successors.Add(successor);
            }
        }
		#endregion

		#region IXmlSerializable

        /* This method is reserved and should always return null. */
        public XmlSchema GetSchema()
		{
			return null;
		}
		public void ReadXml(XmlReader reader)
		{
			Name = reader.GetAttribute("name");
			ClassName = reader.GetAttribute("classname");

			// After the start tag the reader stands on the first child, so Params is read as an
			// XElement only if it comes first.
			reader.ReadStartElement("Component");

			if (reader.LocalName.Equals("Params"))
			{
				// Possibly some conversion to element necessary
				Parameter = XNode.ReadFrom(reader) as XElement;
			}
			// Only the Successors start tag is consumed here. ChainConfig's constructor links
			// successors by name in a second pass.
			if (reader.LocalName.Equals("Successors"))
			{
				reader.ReadStartElement("Successors");
			}
		}
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("name", Name);
			writer.WriteAttributeString("classname", ClassName);

			if (Parameter!=null)
				Parameter.WriteTo(writer);
			else
			{
				writer.WriteStartElement("Params");
				writer.WriteEndElement();
			}

			writer.WriteStartElement("Successors");
			foreach (var succ in Successors)
			{
				// Successors are written by name only; reading resolves each name to the first
				// component with that name, case-insensitively.
				writer.WriteElementString("ChainElement", succ.Name);
			}
			writer.WriteEndElement();
		}
		#endregion

        #region IEquatable<IComponentConfig> Members

		public bool Equals(IComponentConfig other)
        {
            if (other == null) return false;
			// Names and class names compare case-insensitively. Successors are checked one way
			// only, so other may list extra successors and still be equal.
			if (!this.ClassName.Equals(other.ClassName,StringComparison.InvariantCultureIgnoreCase)) return false;
			if (!this.Name.Equals(other.Name, StringComparison.InvariantCultureIgnoreCase)) return false;
			foreach(var s in this.Successors)
			{
				if (!other.Successors.Contains(s)) return false;
			}
            return true;
        }
        #endregion

        #region Properties
		public string ClassName { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Could be an serializer further down below
		/// </summary>
		public XElement Parameter { get; set; }
		/// <summary>
		/// Could be an serializer further down below
		/// </summary>
		public List<IComponentConfig> Successors { get; }
		#endregion
	}
}
