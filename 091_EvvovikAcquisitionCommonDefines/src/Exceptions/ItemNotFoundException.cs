/*
 * Plain Exception subtype with empty, message and message-plus-inner constructors, identified only
 * by its type when caught.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Exceptions
{
    [Serializable]
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException() : base() { }

        public ItemNotFoundException(string message) : base(message) { }

        public ItemNotFoundException(string message, Exception innerException) : base(message, innerException) { }
    }
}
