/*
 * Serializable long-backed network function codes. Members without an initializer count up from
 * the previous one, so InvalidFunction is 0 and GetDevComponents is 11.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;

    [Serializable]
    public enum NETWORK_FUNCTION : long
    {
        InvalidFunction,
        GetNetworkInfo,
        SetNetworkConfig,
        SaveNetworkConfig,
        SetNetworkName,
        GetRTCTimeDate,
        SetRTCTimeDate,
        GetDevCaps,
        GetDevDetails,
        GetDevCapsOneShot,
        GetDevStatistics,
        GetDevComponents,
        /// <summary>
        /// 0x65 is 101, so 100 to 103 form one unbroken block.
        /// </summary>
        Bootservice = 100,
        GetNetWorkInfos = 0x65,
        GetDeviceStates = 102,
        SetNetworkConfigUDP = 103,
        SaveDeviceInfo = 200
    }
}
