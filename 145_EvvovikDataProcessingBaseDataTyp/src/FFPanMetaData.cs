/*
 * Groups a focal curve of PointF values, a partial image number, relative start and end x
 * positions, and a completion flag; the constructor only assigns them, and every property stays
 * settable afterwards.
 */
using System.Drawing;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    public class FFPanMetaData
    {
        public FFPanMetaData(PointF[] focalCurve, int
            partialImageNumber,
            float relativeXStart,
            float relativeXEnd, bool
            isCompleted)
        {
            FocalCurve = focalCurve;
            PartialImageNumber = partialImageNumber;
            RelativeXStart = relativeXStart;
            RelativeXEnd = relativeXEnd;
            IsCompleted = isCompleted;
        }

        public PointF[] FocalCurve { get; set; }

        public bool IsCompleted { get; set; }

        public int PartialImageNumber { get; set; }

        public float RelativeXEnd { get; set; }

        public float RelativeXStart { get; set; }
    }
}
