namespace Evvovik.Phobos.DPInformation.Types
{
    /// <summary>
    /// Sequence and signed slit positions (device units) of a collimator shot.
    /// </summary>
    public class CollimatorParameters
    {
        public int SequenceId { get; set; }

        public int UpperPos { get; set; }

        public int LowerPos { get; set; }

        public int LeftPos { get; set; }

        public int RightPos { get; set; }
    }
}
