namespace Evvovik.DataProcessing.Base.Definitions
{
    public struct BlemishMapItem
    {
        /// <summary>
        /// Values are implicit from 0, so reordering members changes stored numbers.
        /// </summary>
        public enum BlemishTypes
        {
            SingleBlemish,
            RowBlemish,
            ColBlemish,
            BlinkerBlemish
        }

        public enum BlemishReason
        {
            Unknown,
            //is already below dark (or even negative when darkshift activated)
            DarkPixel,
            //is above dark -> too bright
            HotPixel,
            //is a neighbour of any other blemish
            Neighbour,
            //detected as a blinker pixel or because of a blinker
            Blinker,
            //defect could not be corrected because of gap
            Gap
        }

        public enum BlemishOrigin
        {
            /// <summary>
            /// Zero, so a default item has origin Unknown.
            /// </summary>
            Unknown,
            //built in calibration data inside the software
            Vendor,
            //manual BP detection
            Manual,
            AutoDetectDark,
            AutoDetectXRay,
            //calculated by the direct or indirect calibration
            Calculated,
            BlinkerDetection
        }
        
        /// <summary>
        /// A default item is a SingleBlemish with reason Unknown.
        /// </summary>
        public BlemishTypes BlemishType;
        public int Offset;
        public int Row;
        public int Col;
        public int Len;
        public int ClusterIndex;
        public BlemishReason Reason;
        public BlemishOrigin Origin;
    }
}
