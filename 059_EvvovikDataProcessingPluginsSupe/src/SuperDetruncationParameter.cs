/*
 * XML-serializable settings for SuperDetruncation, read from a "Params" element.
 */
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.SuperDetruncation
{
    [XmlRoot(ElementName = "Params")]
    [System.Serializable()] // so we can make deep copies of the object
    public class SuperDetruncationParameter
    {
        /// <summary>
        /// Number of left columns replaced per row.
        /// </summary>
        public int Border
        {
            get;
            set;
        }

        /// <summary>
        /// Width of the column window used for the means.
        /// </summary>
        public int Overlap
        {
            get;
            set;
        }

        /// <summary>
        /// Index distance between paired images.
        /// </summary>
        public int IndexOffset
        {
            get;
            set;
        }

        public SuperDetruncationParameter()
        {
            IndexOffset = 10000;
            Border = 0;
            Overlap = 100;
        }

    }
}
