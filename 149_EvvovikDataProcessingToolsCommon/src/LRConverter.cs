/*
 * Translates a left/right description from the data-processing definitions into the acquisition
 * definitions, mapping its Position and Letter fields separately through switches onto the
 * like-named members of the target enums.
 */
using Acq = Evvovik.Acquisition.Common.Defines;
using Dp = Evvovik.DataProcessing.Base.Definitions;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class LRConverter
    {
        public static Acq.LeftRightDescriptionType ConvertLRDescription(Dp.LRDescriptionType dpLR)
        {
            Acq.LeftRightDescriptionType result;

            // UNKNOWN is the starting value for both fields, and each switch below overwrites it.
            result.Position = Acq.LeftRightDescriptionType.PositionType.UNKNOWN;
            result.Letter = Acq.LeftRightDescriptionType.LetterType.UNKNOWN;
            switch (dpLR.Position)
            {
                case Dp.LRDescriptionType.PositionType.LEFT:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.LEFT;
                    break;
                case Dp.LRDescriptionType.PositionType.RIGHT:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.RIGHT;
                    break;
                case Dp.LRDescriptionType.PositionType.UNKNOWN:
                // Any Position other than LEFT and RIGHT ends up UNKNOWN, including numeric values
                // that the source enum does not define.
                default:
                    result.Position = Acq.LeftRightDescriptionType.PositionType.UNKNOWN;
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
                case Dp.LRDescriptionType.LetterType.UNKNOWN:
                default:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.UNKNOWN;
                    break;
                // NO_MARKER keeps its own value instead of being folded into UNKNOWN. Its case
                // still matches although it follows default, because the textual order of cases in
                // a C# switch does not decide which case is taken.
                case Dp.LRDescriptionType.LetterType.NO_MARKER:
                    result.Letter = Acq.LeftRightDescriptionType.LetterType.NO_MARKER;
                    break;
            }

            return result;
        }
    }
}
