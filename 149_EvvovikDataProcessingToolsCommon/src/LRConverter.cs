using Acq = Evvovik.Acquisition.Common.Defines;
using Dp = Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class LRConverter
    {
        public static Acq.LeftRightDescriptionType ConvertLRDescription(Dp.LRDescriptionType dpLR)
        {
            Acq.LeftRightDescriptionType result;

            result.Position = Acq.LeftRightDescriptionType.PositionType.Unknown;
            result.Letter = Acq.LeftRightDescriptionType.LetterType.Unknown;
            switch (dpLR.Position)
            {
                case Dp.LRDescriptionType.PositionType.Left:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.Left;
                    break;
                case Dp.LRDescriptionType.PositionType.Right:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.Right;
                    break;
                case Dp.LRDescriptionType.PositionType.Unknown:
                default:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.Unknown;
                    break;
            }

            switch (dpLR.Letter)
            {
                case Dp.LRDescriptionType.LetterType.L:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.L;
                    break;
                case Dp.LRDescriptionType.LetterType.R:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.R;
                    break;
                case Dp.LRDescriptionType.LetterType.Unknown:
                default:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.Unknown;
                    break;
                case Dp.LRDescriptionType.LetterType.SingleL:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.SingleL;
                    break;
            }

            return result;
        }
    }
}
