/*
 * Message contract: a Command, untyped Data with a typed getter, and a read-only ClientId.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Communication
{
    public interface IMessage
    {
        Command Command { get; set; }
        Object Data { get; set; }
        T GetTypedData<T>();

        string ClientId { get; }
    }
}
