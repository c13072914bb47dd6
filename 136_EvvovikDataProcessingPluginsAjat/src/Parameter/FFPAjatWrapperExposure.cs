/*
 * Holds one exposure's sub-exposure array, its time-bin count and its target signal level. The
 * parameterless constructor, which XmlSerializer uses, chains to 24 sub-exposures.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperExposure")]
    [Serializable]
    public class FFPAjatWrapperExposure
    {
        private uint _numSubExposures;

        public FFPAjatWrapperExposure()
            : this(24)
        {
        }

        public FFPAjatWrapperExposure(uint iNumSubexposures)
        {
            Subexposure = new FFPAjatWrapperSubExposure[iNumSubexposures];
            for (int i = 0; i < iNumSubexposures; i++)
            {
                Subexposure[i] = new FFPAjatWrapperSubExposure();
            }

            _numSubExposures = iNumSubexposures;
        }

        /// <summary>
        /// It is computed from the current array length, so it follows a replaced Subexposure
        /// array; as a get-only property it is not written to XML.
        /// </summary>
        public uint NumSubExposures
        {
            get { return (uint)Subexposure.Length; }
        }

        public int NumTimeBins { get; set; }
        public float SignalLevelTarget { get; set; }
        /// <summary>
        /// XmlElement on an array writes each item as a repeated AjatSubExposures element, with no
        /// wrapper element.
        /// </summary>
        [XmlElement(ElementName = "AjatSubExposures")]
        public FFPAjatWrapperSubExposure[] Subexposure { get; set; }
    }
}
