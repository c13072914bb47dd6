using System;
using System.Globalization;
using System.Xml;
using xlILGCh8eMUOGarfwX5;

namespace Evvovik.Acquisition.SidexisDriver
{
    internal static class XmlSchema_0_0_49_To_0_0_60_Optional
    {
        /// <summary>
        /// Writes every driver option into each element of the same name, at any depth of the document.
        /// </summary>
        public static void ReplaceAllPropertysRecursively(ref XmlDocument config, DriverOptions options)
        {
            ReplaceProperties(config.DocumentElement, options);
        }

        private static void ReplaceProperties(XmlElement element, DriverOptions options)
        {
            if (options.GetProperties().TryGetValue(element.LocalName, out var value))
            {
                // The configuration is XML read against its schema: values are written in their XML
                // form (xs:boolean "true", not "True").
                element.InnerText = value switch
                {
                    bool b => XmlConvert.ToString(b),
                    double d => XmlConvert.ToString(d),
                    float f => XmlConvert.ToString(f),
                    DateTime t => XmlConvert.ToString(t, XmlDateTimeSerializationMode.RoundtripKind),
                    TimeSpan t => XmlConvert.ToString(t),
                    _ => Convert.ToString(value, CultureInfo.InvariantCulture)
                };
            }

            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement childElement)
                {
                    ReplaceProperties(childElement, options);
                }
            }
        }
    }
}
