using System;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// Throw this exception in an implementaion if a duplicate hardware component should be
    /// added to a hardware set.
    /// </summary>
    public class DuplicateHardwareComponentException : Exception
    {
        /// <summary>
        /// The three standard exception constructors let callers raise this with no message, a
        /// message, or a wrapped inner exception.
        /// </summary>
        public DuplicateHardwareComponentException()
        {
        }

        public DuplicateHardwareComponentException(string message)
            : base(message)
        {
        }

        public DuplicateHardwareComponentException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
