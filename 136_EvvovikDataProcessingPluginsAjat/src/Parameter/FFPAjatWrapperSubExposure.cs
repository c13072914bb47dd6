/*
 * Wraps one sub-exposure's X-ray parameters; the constructor creates that parameter object, so a
 * default-constructed instance starts with a non-null value.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperSubExposure")]
    [Serializable]
    public class FFPAjatWrapperSubExposure
    {        
        public FFPAjatWrapperSubExposure()
        {
            AjatXRayParameters = new FFPAjatWrapperXRayParams();
            
        }

        public FFPAjatWrapperXRayParams AjatXRayParameters { get; set; }
    }
}
