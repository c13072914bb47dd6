/*
 * Pairs a side position with a letter marker; both nested enums start at UNKNOWN 0, so a default
 * value is wholly unknown.
 */
namespace Evvovik.DataProcessing.Base.Definitions
{
    public struct LRDescriptionType
    {
        public enum PositionType
        {
            UNKNOWN,
            LEFT,
            RIGHT
        }

        public enum LetterType
        {
            UNKNOWN,
            L,
            R,
            NO_MARKER
        }

        public PositionType Position;
        public LetterType Letter;
    }
}
