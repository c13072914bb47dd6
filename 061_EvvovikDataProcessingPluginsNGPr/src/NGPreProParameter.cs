using System;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    /// <summary>
    /// Serialization Root for passing NGPrePro execution parameter as XML
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlRoot(ElementName = "Params")]
    public class NGPreProParameter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NGPreProParameter"/>
        /// </summary>
        public NGPreProParameter()
        {
            //UseBasePreprocessingMode default == false
            NGPreProIniFileXml = null;
            // Base-only preprocessing stays off unless the caller passes true to the other
            // constructor.
            UseBasePreprocessingMode = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NGPreProParameter"/>
        /// </summary>
        /// <param name="useBaseOnlyPreprocessing"></param>
        public NGPreProParameter(bool useBaseOnlyPreprocessing)
            : this()
        {
            // This constructor chains to the parameterless one first, so the INI XML is still null
            // and only the mode flag comes from the argument.
            UseBasePreprocessingMode = useBaseOnlyPreprocessing;
        }
        /// <summary>
        /// The data in an xml file structure for the NGPrePro algorithmus
        /// </summary>
        public string NGPreProIniFileXml { get; set; }
        /// <summary>
        /// Use the base preprocessing mode.
        /// 
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use base only processing]; otherwise, <c>false</c>.
        /// </value>
        public bool UseBasePreprocessingMode { get; set; }
  
    }
}
