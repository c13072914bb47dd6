/*
 * Saves an acquisition order into the container's metadata as XML bytes, under the key that
 * OrderReader also uses. Write copies the order, reduces the patient to its id, packs the
 * parameters into the ObsoleteOrderParams blob, and serializes the whole copy.
 */
using System.IO;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Defines.Order.OrderParams;

namespace Evvovik.Acquisition.Common.DataStorage.Utils
{
    public class OrderWriter
    {
        private readonly IDataContainer _dataContainer;

        internal const string FileName = "acqSrvOrder";

        public OrderWriter(IDataContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        public void Write(AcqSrvOrder order)
        {
            var orderCopy = new AcqSrvOrder(order);
            orderCopy = RemovePatientData(orderCopy);
            orderCopy.ObsoleteOrderParams = Serialize(orderCopy.OrderParameters);
            var serializedOrder = Serialize(orderCopy);
            // Ignore task being not awaited, because controlling data container should get unaffected by database issues.
            _dataContainer.Metadata.AddOrReplaceAsync(FileName, serializedOrder);
        }

        /// <summary>
        /// Keeps only the patient's PatientId so the stored order still links to the patient without
        /// holding personal details.
        /// </summary>
        private AcqSrvOrder RemovePatientData(AcqSrvOrder order)
        {
            if (order.OrderParameters is AcquisitionOrderParams acquisitionOrderParams)
            {
                acquisitionOrderParams.Patient = new Defines.Patient() {PatientId = acquisitionOrderParams.Patient.PatientId};
                return order;
            }
            return order;
        }

        private byte[] Serialize<T>(T toSerialize)
        {
            // A null input gives a null result, so an order without parameters is written with no
            // blob.
            if (toSerialize == null)
            {
                return null;
            }
            using (var memoryStream = new MemoryStream())
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(memoryStream, toSerialize);
                // GetBuffer returns the whole internal buffer. Trimming Capacity to Length first
                // makes it hold exactly the written bytes: 37 bytes rather than 37 followed by
                // unused zero bytes.
                memoryStream.Capacity = (int)memoryStream.Length;
                return memoryStream.GetBuffer();
            }
        }
    }
}
