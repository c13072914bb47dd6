namespace Evvovik.DataProcessing.Base.DataTypes
{
    public static class RoiExtension
    {
        /// <summary>
        /// Last column inside the roi (inclusive).
        /// </summary>
        public static int EndX(this IRoi roi)
        {
            return roi.X + roi.Width - 1;
        }

        /// <summary>
        /// Last row inside the roi (inclusive).
        /// </summary>
        public static int EndY(this IRoi roi)
        {
            return roi.Y + roi.Height - 1;
        }

        public static string ToStringVerbose(this IRoi roi)
        {
            return string.Format("X={0} Y={1} Width={2} Height={3} EndX={4} EndY={5}", roi.X, roi.Y, roi.Width, roi.Height, roi.EndX(), roi.EndY());
        }
    }
}
