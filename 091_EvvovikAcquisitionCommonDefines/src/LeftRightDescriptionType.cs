/*
 * Pairs a side position with a marker letter; both nested enums have UNKNOWN at 0, so a default
 * struct reads unknown for both.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public struct LeftRightDescriptionType
    {
        public enum LetterType
        {
            UNKNOWN,
            L,
            R,
            NO_MARKER
        }

        public enum PositionType
        {
            UNKNOWN,
            LEFT,
            RIGHT
        }

        public PositionType Position;
        public LetterType Letter;
    }
}
