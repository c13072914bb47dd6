/*
 * Reads the stored acquisition order from the container's metadata. The order is kept as XML bytes
 * under OrderWriter.FileName, and its parameters travel in the ObsoleteOrderParams blob, which the
 * reader converts back into OrderParameters and then clears. Read returns null when no order is
 * stored.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;
using Evvovik.Acquisition.Common.DataStorage.Internal.Utils;

namespace Evvovik.Acquisition.Common.DataStorage.Utils
{
    public class OrderReader
    {
        private readonly IDataContainer _dataContainer;

        public OrderReader(IDataContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        public async Task<AcqSrvOrder> Read()
        {
            if (ContainsOrder())
            {
                return await ReadOrder();
            }
            return null;
        }

        private bool ContainsOrder()
        {
            return _dataContainer.Metadata.Contains<byte[]>(OrderWriter.FileName);
        }

        private async Task<AcqSrvOrder> ReadOrder()
        {
            using (var memoryStream = new MemoryStream(await _dataContainer.Metadata.GetAsync<byte[]>(OrderWriter.FileName)))
            {
                var order = XmlFileSerializer.Deserialize<AcqSrvOrder>(memoryStream);
                // OrderParameters is only ever taken from the blob; without a blob it is set to
                // null, whatever the order XML held.
                if (order.ObsoleteOrderParams != null)
                {
                    try
                    {
                        //for backwards compatibility try to deserialze Obsolete Blob to new OrderParams
                        order.OrderParameters = DeserializeOrderParamsBlob<OrderParamsBase>(order.ObsoleteOrderParams);
                    }
                    catch (InvalidOperationException)
                    {
                        // XmlSerializer throws InvalidOperationException when the blob's root does
                        // not match the base type, so the order type then decides the concrete
                        // parameter type.
                        order.OrderParameters = DeserializeOrderParams(order);
                    }
                    // The blob is cleared once converted, so callers see the parameters only in
                    // OrderParameters.
                    order.ObsoleteOrderParams = null;
                }
                else
                {
                    order.OrderParameters = null;
                }

                return order;
            }
        }

        /// <summary>
        /// Only the three listed order types map to acquisition parameters; any other type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private OrderParamsBase DeserializeOrderParams(AcqSrvOrder order)
        {
            switch (order.Type)
            {
                case OrderType.StandardExposure:
                case OrderType.StandardExposureWithPreselection:
                case OrderType.Import:
                    return DeserializeOrderParamsBlob<AcquisitionOrderParams>(order.ObsoleteOrderParams);
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// T must match the blob's root element. The bytes are read through a StreamReader, which
        /// takes the text encoding from a byte order mark when one is present and otherwise uses
        /// UTF-8.
        /// </summary>
        private T DeserializeOrderParamsBlob<T>(byte[] value)
        {
            using (var memoryStream = new MemoryStream(value))
            {
                using (var reader = XmlReader.Create(new StreamReader(memoryStream)))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(reader);
                }
            }
        }
    }
}
