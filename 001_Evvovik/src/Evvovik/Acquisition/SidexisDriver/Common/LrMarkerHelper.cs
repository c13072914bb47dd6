/*
 * Turns a left/right description into an orientation marker whose text is the side letter and
 * whose alignment is a bottom corner, logging the result at debug level.
 */
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Api.AppServices.Latest.Types.Media;

namespace Evvovik.Acquisition.SidexisDriver.Common
{
    public abstract class LrMarkerHelper
    {
        public static OrientationMarker CreateLRMarker(LeftRightDescriptionType leftRightDescription)
        {
            var result           = new OrientationMarker();
            // A logger is fetched on each call.
            var _logger = LoggerFactory.GetLogger(typeof(LrMarkerHelper));

            var prefix = "";

            // Letter R gives text "R", L gives "L", and any other letter gives empty text.
            if (leftRightDescription.Letter == LeftRightDescriptionType.LetterType.R)
                prefix = "R";
            else if (leftRightDescription.Letter == LeftRightDescriptionType.LetterType.L)
            {
                prefix = "L";
            }
            else
            {
                prefix = "";
            }

            Alignment2D alignment;
            // Only the LEFT position gives BottomLeft; every other position value falls to
            // BottomRight.
            if (leftRightDescription.Position == LeftRightDescriptionType.PositionType.LEFT)
                alignment = Alignment2D.BottomLeft;
            else
                alignment = Alignment2D.BottomRight;

            result.Alignment = alignment;
            result.Text      = prefix;
            // The marker is logged through its string form.
            _logger.Debug("CreatedLRMarker: {0}", result);
            return result;
        }
    }
}
