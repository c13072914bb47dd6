namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// This class defines the sections in the app config file
    /// </summary>
    public static class ConfigSections
    {
        /// <summary>
        /// DataProcessing part of the configuratuion
        /// </summary>
        public const string DATAPROCESSING = "DataProcessing";

        /// <summary>
        /// The container path
        /// </summary>
        /// 
        public const string DATACONTAINER = "DataContainer";

        /// <summary>
        /// The net part of config
        /// </summary>
        public const string NET = "NET";

        /// <summary>
        /// The webserver part of config
        /// </summary>
        public const string WEBSERVER = "WEBSERVER";

        /// <summary>
        /// The Setting
        /// </summary>
        public const string SETTINGS = "SETTINGS";
        
        ///<summary>
        /// The device part of config
        ///</summary>
        public const string DEVICE = "Device";

        ///<summary>
        /// The sidexis part of config
        ///</summary>
        public const string SIDEXIS = "Sidexis";

        ///<summary>
        /// The rpc part of config
        ///</summary>
        public const string RPC = "RPC";

        ///<summary>
        /// The simulation part of config
        ///</summary>
        public const string SIMULATION = "SIMULATION";

        ///<summary>
        /// The dataprocessing part of config
        ///</summary>
        public const string DPEval = "DPEVAL";

        ///<summary>
        /// The device api part of config
        ///</summary>
        public const string DEVICEAPI = "DeviceApi";

        /// <summary>
        /// Node authentication configuration
        /// </summary>
        public const string NODE_AUTHENTICATION = "NodeAuthentication";
    }
}
