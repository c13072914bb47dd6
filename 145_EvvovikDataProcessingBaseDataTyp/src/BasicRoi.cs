/*
 * Describes a rectangle by its top-left X and Y and its Width and Height, each passed through a >=
 * 0 check in its setter. A region can be built from four ints, from a semicolon-separated string
 * in the X;Y;Width;Height order that ToString writes, from inclusive start and end indices, or as
 * a copy of another IRoi. Every one of these paths assigns through the checked setters.
 */
using System;
using Evvovik.DataProcessing.Tools.CommonUtils;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Basic implementation of the IRoi interface
    /// </summary>
    public class BasicRoi : IRoi
    {
        #region variables

        private int _height;

        private int _width;

        private int _x;

        private int _y;

        #endregion
        #region constructors

        public BasicRoi(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// constructs the roi applying the Sidexis roi string format
        /// </summary>
        /// <param name="roiString">roi string in Sidexis format:X;Y;Width;Height</param>
        public BasicRoi(string roiString)
        {
            // A null string is treated like one with no parts. Anything other than exactly four
            // parts, for example "1;2;3", throws ArgumentOutOfRangeException, and int.Parse throws
            // FormatException on non-numeric parts.
            var tmpRoi = roiString == null ? new string[0] : roiString.Split(';');
            if (tmpRoi.Length != 4)
            {
                throw new ArgumentOutOfRangeException("roiString", roiString, "invalid Roistring");
            }
            X = int.Parse(tmpRoi[0]);
            Y = int.Parse(tmpRoi[1]);
            Width = int.Parse(tmpRoi[2]);
            Height = int.Parse(tmpRoi[3]);
        }

        /// <summary>
        /// Builds the roi from inclusive start and end indices.
        /// </summary>
        public static BasicRoi CreateFromStartAndEnd(int startX, int endX, int startY, int endY)
        {
            // Both ends are inclusive, so start 10 and end 19 give a size of 10. An end one below
            // the start gives size 0, and anything lower passes a negative size to the Width or
            // Height check.
            return new BasicRoi(startX, startY, endX - startX + 1, endY - startY + 1);
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        public BasicRoi(IRoi roi)
        {
            if (roi == null)
            {
                throw new ArgumentNullException("roi");
            }

            // The four values are copied, so the new region does not follow later changes to roi.
            X = roi.X;
            Y = roi.Y;
            Width = roi.Width;
            Height = roi.Height;
        }
        #endregion

        #region IRoi Members

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = MiscStaticTools.PropertyCheck(value, value >=0, "BasicRoi.Height must be >= 0");
            }
        }

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = MiscStaticTools.PropertyCheck(value, value >=0, "BasicRoi.Width must be >= 0");
            }
        }

        public int X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = MiscStaticTools.PropertyCheck(value, value >= 0, "BasicRoi.X must be >= 0");
            }
        }

        public int Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = MiscStaticTools.PropertyCheck(value, value >= 0, "BasicRoi.Y must be >= 0");
            }
        }

        /// <summary>
        /// checks if two Roi are equal
        /// </summary>
        /// <param name="roi"> the right-hand-side Roi to compare with</param>
        /// <returns>true if equal</returns>
        public bool Equals(IRoi roi)
        {
            var xTest = X == roi.X;
            var yTest = Y == roi.Y;
            var widthTest = Width == roi.Width;
            var heightTest = Height == roi.Height;
            // Equality needs all four values to match; for example, 0;0;10;10 differs from
            // 0;0;10;11.
            return xTest && yTest && widthTest && heightTest;
        }

        public override string ToString()
        {
            // Writes the format the string constructor reads, so new BasicRoi(roi.ToString())
            // reproduces roi.
            return string.Format("{0};{1};{2};{3}", X, Y, Width, Height);
        }

        #endregion
    }
}
