/*
 * Subtype of AcquisitionServerException that only forwards code, message and details to its base.
 */
namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
	public class AddDeviceSerialNumberException : AcquisitionServerException
	{
		public AddDeviceSerialNumberException(int errorCode, string message, string details) : base(errorCode, message, details) { }
	}

}
