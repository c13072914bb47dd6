using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;

using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Server.Interfaces
{
    /// <summary>
    /// Bundles the set of existing parameters for the plugins and the whole system together.
    /// The representation of the parameter is based on XML and is defined with XML schema (XSD) to determine the subset of parameters selectable from GUI.
    /// </summary>
    public class SchemeGlobalParams
    {
        /// <summary>
        /// Indicates the scheme of known parameters for the system and its plugins (tools).
        /// </summary>
        private XDocument _configXML;
        /// <summary>
        /// Initializes a new instance of the SchemeGlobalParams class.
        /// Uses <paramref name="xmlConfigFile"/> to describe configuration of filter chain.
        /// </summary>
        /// <param name="xmlConfigFile">Transfer XML file encoded as string with configuration of the filter chain.</param>
        public SchemeGlobalParams( string xmlConfigFile )
        {
            // The schema set is empty, so the Validate call below checks no schema rules.
            XmlSchemaSet schemaSetGlobalParams = new XmlSchemaSet();

            // Throws an XmlException if the string is not well-formed XML.
            _configXML = XDocument.Parse(xmlConfigFile);
            
            // Any validation event goes to ValidationCallBack, which throws, so the constructor
            // fails on the first problem.
            _configXML.Validate(schemaSetGlobalParams, new ValidationEventHandler(ValidationCallBack));
        }
        /// <summary>
        /// Get or set the XML describing the configuration for filter chain.
        /// </summary>
        /// <remarks>Content of configuration is not checked. Content might be any available configuration for the filter chain</remarks>
        public string ChainConfiguration
        {
            // Returns the current document re-serialized, so formatting may differ from the string
            // passed in.
            get { return _configXML.ToString(); }
            // The setter only parses and does not validate, unlike the constructor.
            set { _configXML = XDocument.Parse(value); }
        }
        /// <summary>
        /// Gets custom component configuration
        /// </summary>
        /// <param name="name">Name how to find a Component</param>
        /// <returns>Requested component</returns>
        /// <exception cref="System.ArgumentException">Thrown if there is not exactly one component with <paramref name="name"/></exception>
        public XElement GetComponentConfig( String name )
        {
            // Name matching ignores case; a Component without a name attribute throws a
            // NullReferenceException here.
            IEnumerable<XElement> compList = _configXML.Descendants("Component").Where( component => component.Attribute("name").Value.Equals( name, StringComparison.OrdinalIgnoreCase )).Select( component => component );
            // The query is lazy and runs twice, once for Count and once for First.
            int count = compList.Count();
            if( count == 1 )
            {
                return compList.First();
            }
            // Both a missing component (count 0) and duplicate names (for example count 2) end up
            // here.
            throw new ArgumentException( $"{name} applies to {count} elements instead of 1" );
        }
        /// <summary>
        /// Gets custom component configuration collection
        /// </summary>
        /// <return>Requested component collection</return>
        public IEnumerable<XElement> GetComponentList()
        {
            // Lazy: the document is searched on enumeration, so a later ChainConfiguration set
            // changes the result.
            IEnumerable<XElement> compList = _configXML.Descendants( "Component" ).Select( component => component );
            return compList;
        }
        /// <summary>
        /// Gets value of  global parameter
        /// </summary>
        /// <param name="name">Name how to find a GlobalParameter</param>
        /// <returns>Value of requested parameter</returns>
        /// <exception cref="System.ArgumentException">Thrown if there is not exactly one element with name=<paramref name="name"/></exception>
        public string GetGlobalParameter( String name )
        {
            // Matches elements with this tag name anywhere in the document, not only under
            // GlobalParameter.
            IEnumerable<XElement> globalParam = _configXML.Descendants(name).Select( element => element);

            int count = globalParam.Count();
            if (count == 1)
            {
                // Value joins all descendant text, so a parameter that has child elements returns
                // their text combined.
                return globalParam.First().Value;
            }
            throw new ArgumentException( $"{name} applies to {count} elements insted of 1" );
        }
        /// <summary>
        /// Gets list of available global parameter
        /// </summary>
        /// <return>List of global parameter names, for get value of corresponing parameter use <see cref="GetGlobalParameter"/> method</return>
        /// <exception cref="System.ArgumentException">Thrown if there is no GlobalParameter element below the root</exception>
        public IEnumerable<string> GetGlobalParameterList()
        {
            // Only a direct child of the root counts; a GlobalParameter nested deeper is not
            // found.
            XElement globalParams = _configXML.Root.Element("GlobalParameter");

            if ( globalParams == null)
            {
                throw new ArgumentException( $"Element GlobalParameter not found in config file: parsed configuration xml=\"{_configXML}\"" );
            }
            // Descendants includes nested elements too, so a grouped parameter lists both the
            // group name and its children.
            return globalParams.Descendants().Select( globalParam => globalParam.Name.ToString() );
        }
        /// <summary>
        /// Gets name of the component defined as start element
        /// </summary>
        /// <returns>Name of component defined as first</returns>
        /// <exception cref="System.NullReferenceException">If there is no FilterChain element or no Start element in FilterChain</exception>
        public string GetStartComponentName()
        {
            // Element looks only at the document's top-level element, so this works only when
            // FilterChain is the root.
            return _configXML.Element("FilterChain").Element("Start").Value;

        }
        /// <summary>
        /// Logs a schema validation problem and aborts the validation.
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Validation details</param>
        private static void ValidationCallBack( Object sender, ValidationEventArgs e )
        {
            // A new logger is created on every callback.
            Logger configLogger = new Logger(nameof(SchemeGlobalParams));
            configLogger.Fatal("ValidationCallBack Message=\"{0}\"", e.Message);
            // Throwing from the callback stops validation, so only the first issue is logged.
            throw new XmlSchemaValidationException(e.Message);
        }
    }
}
