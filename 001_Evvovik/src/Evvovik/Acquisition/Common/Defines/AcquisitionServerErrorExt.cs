using System;
using System.Runtime.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// Wraps an error with the client, sender and order it belongs to. These are public fields, not
    /// properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class AcquisitionServerErrorExt
    {
        public AcquisitionServerError Error;

        public string ClientId;

        public string Sender;
        public Guid OrderId;
    }
}
