/*
 * Holds a filter-chain configuration as an XDocument parsed from XML text and answers lookups on
 * it: all component elements, the start component, one component by name, and global parameters.
 * The constructor runs validation with a callback that logs each event as fatal and throws, so a
 * failing document prevents construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using Evvovik.DataProcessing.Tools.Logging;


namespace Evvovik.DataProcessing.Server.DPManager
{
    public class SchemeGlobalParams
    {
        private XDocument _configXML;    

        public SchemeGlobalParams(string xmlConfigFile)
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            _configXML = XDocument.Parse(xmlConfigFile);
            _configXML.Validate(schemaSet, ValidationCallBack);
        }
        public string ChainConfiguration
        {
            // Setting re-parses the text; only the constructor runs validation.
            get { return _configXML.ToString(); }
            set { _configXML = XDocument.Parse(value); }
        }


        public IEnumerable<XElement> GetComponentList()
        {
            return from component in _configXML.Descendants("Component") select component;
        }

        public string GetStartComponentName()
        {
            // Expects a FilterChain root with a Start child; if either is missing, Element returns
            // null and reading Value throws NullReferenceException.
            return _configXML.Element("FilterChain").Element("Start").Value;
        }

        /// <summary>
        /// Names match ignoring case; zero or several matches throw ArgumentException reporting the
        /// count.
        /// </summary>
        public XElement GetComponentConfig(string name)
        {
            var components = from component in _configXML.Descendants("Component")
                             where component.Attribute("name").Value.Equals(name, StringComparison.OrdinalIgnoreCase)
                             select component;
            int count = components.Count();
            if (count == 1)
            {
                return components.First();
            }
            else
            {
                throw new ArgumentException(string.Format("{0} applies to {1} elements instead of 1", name, count));
            }
        }

        public IEnumerable<string> GetGlobalParameterList()
        {
            XElement globalParams = _configXML.Root.Element("GlobalParameter");
            if (globalParams == null)
            {
                throw new ArgumentException(string.Format("Element GlobalParameter not found in config file: parsed configuration xml=\"{0}\"", _configXML));
            }

            // Descendants returns nested elements at every depth, so children of parameters are
            // listed too.
            return from globalParam in globalParams.Descendants()
                   select globalParam.Name.ToString();
        }

        /// <summary>
        /// Searches the whole document by element name, not only under GlobalParameter, and
        /// requires exactly one match; the name match is case-sensitive.
        /// </summary>
        public string GetGlobalParameter(string name)
        {
            var globalParams = from element in _configXML.Descendants(name)
                               select element;
            int count = globalParams.Count();
            if (count == 1)
            {
                return globalParams.First().Value;
            }
            else
            {
                throw new ArgumentException(string.Format("{0} applies to {1} elements insted of 1", name, count));
            }
        }

        private static void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            Logger logger = new Logger("SchemeGlobalParams");
            logger.Fatal("ValidationCallBack Message=\"{0}\"", e.Message);
            throw new XmlSchemaValidationException(e.Message);
        }
    }
}
