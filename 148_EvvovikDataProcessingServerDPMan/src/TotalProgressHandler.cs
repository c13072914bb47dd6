/*
 * Declares the delegates for the total progress, error and warning events of IDPStatusHandler.
 */
namespace Evvovik.DataProcessing.Server.DPManager
{
    public delegate void TotalProgressHandler(object sender, StatusHandlerTypes.OnTotalProgressEventArgs e);
    public delegate void ErrorHandler(object sender, StatusHandlerTypes.OnErrorHandlerEventArgs e);
}
