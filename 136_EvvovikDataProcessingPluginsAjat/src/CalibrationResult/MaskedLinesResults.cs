/*
 * Records masked-line figures for the whole frame and for each tile, where every item holds a line
 * count and a longest consecutive run. MaskedLinesResults either snapshots the supplied items into
 * an array or, with no arguments, builds one global item and nine zeroed tile items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.CalibrationResult
{
    [XmlRoot(ElementName = "FFPAjatWrapperMaskedLinesResultItem")]
    [Serializable]
    public class MaskedLinesResultItem
    {
        public int MaxConsecutiveLength { get; set; }

        public int NumMaskedLines { get; set; }
    }

    [XmlRoot(ElementName = "FFPAjatWrapperMaskedLinesResults")]
    [Serializable]
    public class MaskedLinesResults
    {
        public MaskedLinesResults(MaskedLinesResultItem globalItem,
            IEnumerable<MaskedLinesResultItem> tiles)
        {
            GlobalItem = globalItem;
            Tiles = tiles.ToArray();
        }

        public MaskedLinesResults()
        {
            GlobalItem = new MaskedLinesResultItem();

            // Nine is only the default tile count; the other constructor keeps however many tiles
            // it is given.
            Tiles = new MaskedLinesResultItem[9];
            for (int i = 0; i < 9; i++)
            {
                Tiles[i] = new MaskedLinesResultItem();
            }
        }

        public MaskedLinesResultItem GlobalItem { get; set; }

        public MaskedLinesResultItem[] Tiles { get; set; }
    }
}
