/*
 * Holds the relative file name of the device list XML file.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public static class StandaloneDataStorageDefines
    {
        public const string DeviceListXml = @"deviceList.xml";
    }
}
