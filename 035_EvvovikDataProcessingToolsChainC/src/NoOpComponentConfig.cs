/*
 * Acts as a placeholder node with the fixed name and class name NoOp that only carries successors.
 * ChainConfig strips these nodes out, replacing each one with the real components behind it. It
 * cannot be read from or written to XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ChainConfig
{
	[XmlRoot(ElementName="Component")]
	public class NoOpComponentConfig : IComponentConfig, IEquatable<IComponentConfig>, IXmlSerializable
	{
		public NoOpComponentConfig()
		{
			Successors = new List<IComponentConfig>();
		}
		#region Public Methods

		/// <inheritdoc/>
		public void AddSuccessor(IComponentConfig successor, int position = -1)
		{
			var logger = new Logger(nameof(ComponentConfig));
			// Unlike ComponentConfig.AddSuccessor, this does no cycle check. Position handling is
			// the same, with out-of-range indexes appended at the end.
			if (position != -1)
			{
				// Exception gets thrown when position is out of range (OutOfRangeException)
				try
				{
					Successors.Insert(position, successor);
				}
				catch (ArgumentOutOfRangeException aoorexc)
				{
					logger.Error("ArgumentOutOfRangeException {0}", aoorexc.Message);
					logger.Warn("Adding {0} to end of List", successor.Name);
					Successors.Add(successor);
				}
			}
			else
			{
				logger.Debug("Adding {0} to end of List", successor.Name);
				Successors.Add(successor);
			}
		}
		#endregion

		#region IXmlSerializable Members
		/// <inheritdoc/>
		public XmlSchema GetSchema()
		{
			return null;
		}
		/// <inheritdoc/>
		public void ReadXml(XmlReader reader)
		{
			throw new NotImplementedException("Cannot read NoOpConfiguration from XML");
		}
		/// <inheritdoc/>
		public void WriteXml(XmlWriter writer)
		{
			throw new NotImplementedException("Cannot write NoOpConfiguration to XML");
		}

		/// <inheritdoc/>
		public XElement WriteParameterXML()
		{
			throw new NotImplementedException("Cannot write Parameter for NoOpConfiguration");
		}
		#endregion

		#region IEquatable<IComponentConfig> Members

		/// <inheritdoc/>
		public bool Equals(IComponentConfig other)
		{
			// Only the successor sequences are compared, in order, so any other component with the
			// same successor list compares equal.
			return Successors.SequenceEqual(other.Successors);
		}
        #endregion

        #region Properties
		public string ClassName
		{ get { return "NoOp"; } set { } }
        /// <summary>
        /// The setters discard the value, so ConcatComponents could not rename a NoOp; this is why
        /// duplicate detection skips them.
        /// </summary>
        public string Name
        { get { return "NoOp"; } set { } }
        public XElement Parameter
        { get { return null; } set { } }
        /// <inheritdoc/>
        public List<IComponentConfig> Successors { get; }
		#endregion
	}
}
