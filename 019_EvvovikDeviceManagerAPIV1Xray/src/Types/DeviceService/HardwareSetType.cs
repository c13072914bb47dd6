namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    /// <summary>
    /// Values follow declaration order, from PAN = 0 up to RESERVED_7 = 7. The reserved members
    /// hold their slots, so new types must replace a reserved member rather than be inserted, which
    /// would shift the later numbers.
    /// </summary>
    public enum HardwareSetType
    {
        /// <summary>
        /// Pano detector.
        /// </summary>
        PAN,
        
        /// <summary>
        /// Ceph detector.
        /// </summary>
        CEPH,
        
        /// <summary>
        /// Dental detector.
        /// </summary>
        DVT,

        /// <summary>
        /// Digital surface modellig device, i. e. intra oral camera.
        /// </summary>
        IO_DIGITAL,
        
        /// <summary>
        /// Analog digitizer device, i. e. Schick digitizer.
        /// </summary>
        IO_ANALOG,
        
        /// <summary>
        /// Reserved value.
        /// </summary>
        RESERVED_5,
        
        /// <summary>
        /// Reserved value.
        /// </summary>
        RESERVED_6,
        
        /// <summary>
        /// Reserved value.
        /// </summary>
        RESERVED_7,

        PhantomHolder_Pan_Trig,

        Phantom_FH
    }
}
