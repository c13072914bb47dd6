/*
 * Wraps an AcquisitionServerError with the client id, sender and order id it relates to, as public
 * DataContract fields for transfer.
 */
using System;
using System.Runtime.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    [DataContract]
    public class AcquisitionServerErrorExt
    {
        [DataMember]
        public AcquisitionServerError Error;

        [DataMember]
        public string ClientId;

        [DataMember]
        public string Sender;
        [DataMember]
        public Guid OrderId;
    }
}
