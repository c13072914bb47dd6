namespace Evvovik.Acquisition.Common.Defines
{
    public enum NETAPI_DEVICE_ID
    {
        /// <summary>
        /// Ids 1 to 3 are not assigned.
        /// </summary>
        P2K_NETAPI_DEVICE_ID_NULL          = 0,       /* Null, identifiziert keine Device */

        P2K_NETAPI_DEVICE_ID_DX11          = 4,       /* DCS KAP3 DirectX11      */
        P2K_NETAPI_DEVICE_ID_DX41          = 5,       /* DCS KAP3 DirectX41      */
        P2K_NETAPI_DEVICE_ID_DX42          = 6,       /* DCS KAP3 DirectX42      */

        P2K_NETAPI_DEVICE_ID_DX6           = 7,       /* DCS KAP3 DirectX6      */
        P2K_NETAPI_DEVICE_ID_DX61          = 8,       /* DCS KAP3 DirectX61     */
        P2K_NETAPI_DEVICE_ID_DX7           = 9,       /* DCS KAP3 DirectX7      */
        P2K_NETAPI_DEVICE_ID_DX71          = 10,      /* DCS KAP3 DirectX71     */
        P2K_NETAPI_DEVICE_ID_DX8           = 11,      /* DCS KAP3 DirectX8      */
        P2K_NETAPI_DEVICE_ID_DX81C         = 12,      /* DCS KAP3 DirectX81     */
        P2K_NETAPI_DEVICE_ID_DX81P         = 13,      /* DCS KAP3 DirectX81     */
        P2K_NETAPI_DEVICE_ID_DX91          = 14,      /* DCS KAP3 DirectX91     */
        P2K_NETAPI_DEVICE_ID_DX89          = 15,      /* DCS KAP3 DirectX89     */
        P2K_NETAPI_DEVICE_ID_DX1           = 16,      /* DCS KAP3 DirectX1      */
        P2K_NETAPI_DEVICE_ID_SENSORSLOT1   = 17,      /* DCS KAP3 DirectXSensor1     */
        P2K_NETAPI_DEVICE_ID_SENSORSLOT2   = 18,      /* DCS KAP3 DirectXSensor2     */
        P2K_NETAPI_DEVICE_ID_DX88          = 19,      /* DCS KAP3 DirectX88     */


        /// <summary>
        /// Ids 20 and 21 follow the sensor ids directly, so the next new id should be 22.
        /// </summary>
        P2K_NETAPI_DEVICE_ID_FG_BOARD      = 20,      /* Wired Footswitch Beckhoff BCU. Beckhoff Control Unit*/
        P2K_NETAPI_DEVICE_ID_FG_APP        = 21 /* Wired Footswitch Beckhoff BCU. AcqSrv Application*/
    }
}
