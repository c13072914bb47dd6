/*
 * Gives the margins to exclude on each edge, defaulting to 50 at the top and 2 on the left, right
 * and bottom; the setters accept any integer without checks.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter
{
    [XmlRoot(ElementName = "FFPAjatWrapperMargins")]
    [Serializable]
    public class FFPAjatWrapperMargins
    {
        public FFPAjatWrapperMargins()
        {
            Left = 2;
            Right = 2;
            Top = 50;
            Bottom = 2;
        }

        public int Bottom { get; set; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
    }
}
