using System;
using System.Text.RegularExpressions;

namespace Evvovik.DataProcessing.Base.Definitions
{
    /// <summary>
    /// Describes a display window for DICOM images
    /// </summary>
    public class DisplayWindow
    {
        /// <summary>
        /// Name that is human readible
        /// </summary>
        public string HumanReadableName;

        /// <summary>
        /// Displaywindow Center
        /// </summary>
        public UInt16 Center;

        /// <summary>
        /// DisplayWindow Width
        /// </summary>
        public UInt16 Window;

        /// <summary>
        /// Creates a display window
        /// </summary>
        public DisplayWindow(string name, UInt16 center, UInt16 window)
        {
            HumanReadableName = name;
            Center = center;
            Window = window;
        }

        /// <summary>
        /// Constructurs a Displaywindow object based on the string returned from the ToString() method
        /// </summary>
        public DisplayWindow(string paramString)
        {
            // Parses the text produced by ToString. If the text doesn't match, the groups are
            // empty and UInt16.Parse throws. Digit runs above 65535 overflow and also throw.
            Regex reg = new Regex(@"Name:(?<name>.*?);\sC:(?<center>\d+);\sW:(?<window>\d+)");

            Match match = reg.Match(paramString);
            HumanReadableName = match.Groups["name"].Value;
            Center = UInt16.Parse(match.Groups["center"].Value);
            Window = UInt16.Parse(match.Groups["window"].Value);
        }

        /// <summary>
        /// Initializes the display window with 0 for center and window
        /// </summary>
        public DisplayWindow()
        {
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is DisplayWindow)) return false;

            DisplayWindow dW = obj as DisplayWindow;

            // HumanReadableName is ignored, so windows with different names but the same values
            // are equal.
            return dW.Center == Center && dW.Window == Window;
        }

        /// <summary>
        /// This override relys on center and window, as Equals does. No matter which object is called, it always returns the same hashcode for equal windows
        /// </summary>
        public override int GetHashCode()
        {
            // Center fills the upper 16 bits and Window the lower 16, so distinct pairs never
            // collide. For example, C=40 and W=400 give 40*65536+400 = 2621840. A Center of 32768
            // or more makes the result negative.
            return (Center << 16) | Window;
        }

        public static bool operator ==(DisplayWindow left, DisplayWindow right)
        {
            // Two nulls are equal. A null on the left only equals a null on the right.
            if (ReferenceEquals(left, null)) return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(DisplayWindow left, DisplayWindow right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            // The parsing constructor relies on this exact format. The lazy name match stops at
            // the first "; C:<digits>; W:<digits>".
            return string.Format("Name:{0}; C:{1}; W:{2}", HumanReadableName, Center, Window);
        }
    }
}
