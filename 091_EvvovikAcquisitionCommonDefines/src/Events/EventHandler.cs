/*
 * Declares callback signatures for new untyped data and new acquisition server status.
 */
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.Defines.Events
{
    public delegate void OnNewData(object sender, object data);
    public delegate void OnNewStatus(object sender, AcquisitionServerStatus status);
}
