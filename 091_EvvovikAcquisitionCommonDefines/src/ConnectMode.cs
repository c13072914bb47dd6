namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Names must stay as listed. Values are explicit, so reordering the lines does not change what
    /// is sent.
    /// </summary>
    public enum ConnectMode
    {
        /* 
         * IMPORTANT: PMC2690: keep the names of the enums 
         * if there are renamed or inserted just missed described ! 
        */

        /* register as normal device partner */
        Normal = 0,

        /* register as service instance */
        Service = 1,

        /* register as rescue instance */
        Rescue = 2,

        /* register as software update instance */
        SWUpdate = 3,

        /* register as UDP instance  */
        UDP = 4,

        /* register as device control instance */
        DeviceControl = 5,

        /* register as secure service instance (administration) */
        SecureService = 6,
    }
}
