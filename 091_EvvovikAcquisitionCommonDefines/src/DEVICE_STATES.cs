namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Values start at 1, so a zeroed DEVICE_STATES is not a named state. Every later member counts
    /// up in order, so inserting one shifts every value after it.
    /// </summary>
    public enum DEVICE_STATES
    {   /* state: ready for x-ray */
        READY = 1,                  

        /* state: ready for x-ray */
        READY_FOR_XRAY,      

        /* state: AcqSrv switches to image receiving: here DataProcessing can accept images--> internal state  */ 
        READY_FOR_RECORDING,            

        /* state: rescue is available: can be activated */
        READY_FOR_RESCUE_IMAGE,      

        /* state: scan is in progress */
        SCAN_IN_PROGRESS,  

        /* state: waiting for images to be received */
        IMAGE_IN_PROGRESS,  

        /* state: device function in progress */
        FUNCTION_INPROGRESS,  

        /* state running after READY_FOR_RECORDING */
        /*  DeviceAPI started service arriving .... not default state !!!!*/
        RECORDING_IN_PROGRESS,                  

        /* state: DeviceApi is driving arm positions in special rescue mode */  
        RESCUE,

        /* state: AcqSrv waits for x-ray, can be brake or stopped */
        RESCUE_IN_PROGRESS,                

        /* state: Xchange mode device is occupied by HOST, so no action is possible */
        DEVICE_IS_OCCUPIED,       

        /* state: Device is occupied by RemoteService, X-Change or Start/Stop normal medium interfaces are blocked*/
        REMOTE_SERVICE,     

        /* DeviceState is undefined; i.e. for reading it before it has been written */
        DEVICE_STATE_INVALID,    

        /*DeviceAPI received wrong record request: i.e. if service command arrives in wrong state */
        WRONG_RECORD_KIND,    


        /* state: Device is always in this state during initialisation period */
        /* leave this state with READY_FOR_XRAY or READY_FOR_RESCUE_IMAGE     */
        WARM_START_IN_PROGRESS,  

        /* state: Service mode started */
        BOF_SERVICE,            

        /*coded state: undefined */
        UNDEFINED,            

        /* state: set if connected with the device via TCP/IP */
        CONNECTED,           

        /* state: set if disconnected from the device */
        NOT_CONNECTED,      

        /* state: used by DiDeP to try to connect */
        TRY_CONNNECT,       

        /* state: used by DiDeP */
        DONE,              

        /* state: used by DiDeP */
        TIMEOUT,         

        /* state: used by DiDeP */                      
        FINISHED,  

        /* state: used by DiDeP */
        SWUPDATE,         

        /* state: used by DiDeP */
        SWUPDATE_IN_PROGRESS,              

        /* state: used by DiDeP */
        SWUPDATE_FINISHED,   

        /* state: used by DiDeP for default screen */
        AUTO,                   

        /* state: used by DiDeP for new default screen with Version information */
        VERSION,                  

        /* state: used by DiDeP for expert mode */
        EXPERT,                

        /* state: device is flashed but not supported */
        UNKNOWN,             

        /* state: calibration data is missing on device*/ 
        MISSING_CALIBDATA,      

        /* state: device is already connected*/
        DEVICE_IS_ALREADY_CONNECTED,  

        /* state: device is not ready*/
        DEVICE_IS_NOT_READY,      

        /* state: device is preparing BOF (ORW operational mode) service*/
        DEVICE_PREPARING_SERVICE,

        /* state: BOF (ORW operational mode) service pending */
        DEVICE_SERVICE_PENDING,

        /* state: BOF (ORW operational mode) service denied */
        DEVICE_SERVICE_DENIED,         

        /* state: BOF (ORW operational mode) service granted */
        DEVICE_SERVICE_GRANTED,             

        /* last item, can be used for size measurements*/
        DEVICESTATE_LAST                  
    }
}
