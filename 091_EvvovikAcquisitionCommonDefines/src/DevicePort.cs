/*
 * Pairs a port name with a 32-bit value and formats both for logging.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;
    using System.Globalization;

    [Serializable]
    public struct DevicePort
    {
        public DevicePortName Name;
        public Int32 Value;

        public override string ToString()
        {
            // A negative Name is boxed as int so it prints as a number, e.g. "Port name: -1 |
            // Value: 5".
            return string.Format(CultureInfo.InvariantCulture, "Port name: {0} | Value: {1}",
                                 Name < 0 ? (object) (int) Name : Name, Value);
        }
    }
}
