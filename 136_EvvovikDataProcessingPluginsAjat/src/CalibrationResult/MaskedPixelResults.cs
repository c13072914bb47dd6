/*
 * Records masked-pixel counts for the whole frame and per tile. MaskedPixelResults either copies
 * the supplied tile items into an array or, with no arguments, creates a zeroed global item and
 * nine zeroed tile items, so nothing starts null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult
{
    [XmlRoot(ElementName = "FFPAjatWrapperMaskedPixelResultItem")]
    [Serializable]
    public class MaskedPixelResultItem
    {
        public int NumMaskedPixels { get; set; }
    }

    [XmlRoot(ElementName = "FFPAjatWrapperMaskedPixelResults")]
    [Serializable]
    public class MaskedPixelResults
    {
        public MaskedPixelResults(MaskedPixelResultItem globalItem,
            IEnumerable<MaskedPixelResultItem> tiles)
        {
            GlobalItem = globalItem;
            // The tiles are copied once into an array, so the source sequence must not be null.
            Tiles = tiles.ToArray();
        }

        public MaskedPixelResults()
        {
            GlobalItem = new MaskedPixelResultItem();

            Tiles = new MaskedPixelResultItem[9];
            for (int i = 0; i < 9; i++)
            {
                Tiles[i] = new MaskedPixelResultItem();
            }
        }

        public MaskedPixelResultItem GlobalItem { get; set; }

        public MaskedPixelResultItem[] Tiles { get; set; }
    }
}
