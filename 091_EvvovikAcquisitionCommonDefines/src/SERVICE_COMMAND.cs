/*
 * Service request codes, implicitly numbered from CommandNone at zero to GetServiceFunctionTable
 * at twelve.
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
    }
}
