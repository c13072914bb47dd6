/*
 * Exception raised when a path is rejected. One constructor appends the offending path to the
 * message; the others pass their arguments straight to Exception, including the serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.DeviceManager.Common.Tools.IO.FileSystem
{
	[Serializable]
	public class InvalidPathException : Exception
	{
		public InvalidPathException()
		{
		}

		public InvalidPathException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Example: message "Path must be relative." with path "C:\x" gives "Path must be
		/// relative.\r\nPath: C:\x".
		/// </summary>
		public InvalidPathException(string message, string path)
			: base(message + "\r\nPath: " + path)
		{
		}

		public InvalidPathException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected InvalidPathException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
