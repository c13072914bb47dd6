/*
 * AcquisitionServerException subtype that passes code, message and details to its base. The base's
 * serialization constructor restores ErrorCode and ErrorDetails.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
	[Serializable]
	public class AcquisitionServerBusyException : AcquisitionServerException
	{
		public AcquisitionServerBusyException(int errorCode, string message, string details) : 
											 base(errorCode, message, details) { }

		protected AcquisitionServerBusyException(SerializationInfo info, StreamingContext context) :
											 base(info, context) { }
	}
}
