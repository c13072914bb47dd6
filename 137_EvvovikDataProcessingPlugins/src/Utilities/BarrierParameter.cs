/*
 * XML-serializable Barrier settings: an array of type ids, each with the number of objects to wait
 * for. A preset constructor fills in two generic image type names, each with a count of one.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class BarrierParameter
    {
        [Serializable]
        public class PreferredType
        {
            /// <summary>
            /// Parameterless constructor used by XmlSerializer before it assigns the elements it
            /// finds.
            /// </summary>
            public PreferredType()
            {
                Count = 0;
                TypeId = "unknown";
            }
            public PreferredType(string typeId, int count)
            {
                TypeId = typeId;
                Count = count;
            }
            
            public string TypeId { get; set; }
            public int Count { get; set; }
        }

        public BarrierParameter()
        {
            // A null list leaves the Barrier open, since it then has nothing to wait for.
            PreferredTypes = null;
        }
        /// <summary>
        /// Any preset other than the one tested below leaves PreferredTypes null.
        /// </summary>
        public BarrierParameter(BarrierPreset preset) : this()
        {
            if (preset == BarrierPreset.PREFER_FFPANAFRCU)
            {
                PreferredTypes = new[]
                {
                    new PreferredType("Evvovik.DataProcessing.Base.DataTypes.OPGImage`1[System.UInt16], Evvovik.DataProcessing.Base.DataTypes" , 1),
                    new PreferredType("Evvovik.DataProcessing.Base.DataTypes.OPGImage`1[System.Single], Evvovik.DataProcessing.Base.DataTypes", 1) 
                };
            }
        }
        public PreferredType[] PreferredTypes { get; set; }
    }
}
