/*
 * Holds a rectangle in millimetres as position, width and height; the four-argument constructor
 * fills all four in the order x, y, width, height.
 */
using System;

namespace Evvovik.DataProcessing.Plugins.AlignmentOptimizer
{
    [Serializable]
    public class Alignement3DROI
    {
        /// <summary>
        /// Parameterless constructor that XML serialization needs to create the object.
        /// </summary>
        public Alignement3DROI () { }

        public Alignement3DROI (float xposMM, float yposMM, float widthMM, float heightMM)
        {
            this.XPosMM = xposMM;
            this.YPosMM = yposMM;
            this.WidthMM = widthMM;
            this.HeightMM = heightMM;
        }

        public float HeightMM { get; set; }

        public float WidthMM { get; set; }

        public float XPosMM { get; set; }

        public float YPosMM { get; set; }
    }
}
