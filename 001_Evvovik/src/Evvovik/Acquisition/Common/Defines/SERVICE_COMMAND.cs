/*
 * Service request codes; CommandNone is 0, the default, and the other twelve count from 1 to 12.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum SERVICE_COMMAND
    {
        CommandNone,
        GetEODeviceDescription,
        GetInfo,
        GetFacilityInfoDX83,
        GetExtInfoDX11,
        GetExtInfoDX6,
        GetDeviceState,
        GetConfigData,
        SetConfigData,
        GetDataMemory,
        SetDataMemory,
        DeviceControl,
        GetServiceFunctionTable
    };

}
