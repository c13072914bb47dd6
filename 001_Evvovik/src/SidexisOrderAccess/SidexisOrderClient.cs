using System;
using System.Linq;
using System.Threading.Tasks;
using Evvovik.Acquisition.SidexisDriver;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace SidexisOrderAccess
{
    public class SidexisOrderClient : Evvovik.Acquisition.SidexisDriver.SidexisServerClient
    {
        private readonly ILogger logger;
        public SidexisOrderClient(ISidexisServerWrapper sidexisServerWrapper, ILogger<SidexisOrderClient> logger) : base(sidexisServerWrapper)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Gets the order information for the given order identifier.
        /// </summary>
        /// <param name="orderId">The order identifier.</param>
        /// <returns>A task object representing the asynchronous operation.</returns>
        public override async Task<OrderInfo> GetOrderAsync(Guid orderId)
        {
            try
            {
                return await base.GetOrderAsync(orderId);
            }
            catch (global::Api.Errors.ApiException e) when (e.GetStatusCode() == 404)
            {
                // Only a missing order becomes a new order for the placeholder patient; any other
                // failed lookup is passed on to the caller.
                return await FindPatientAndCreateOrderAsync();
            }
        }

        private async Task<OrderInfo> FindPatientAndCreateOrderAsync()
        {
            // Strict search for the placeholder name, asking for at most one item; the same name
            // is set on creation below, so later calls find that patient again.
            var patientList = await FindPatientsAsync(1, 0, null, null, null, null, "unknown-patient", null, SearchOrder.asc, SearchMode.strict);
            PatientInfo patient;
            // Total, not Items, decides; First assumes Items is non-empty whenever Total is above
            // zero.
            if (patientList.Total > 0)
            {
                patient = patientList.Items.First();
            }
            else
            {
                var patientInfoCreate = new PatientInfoCreate();
                patientInfoCreate.LastName = "Unknown";
                patientInfoCreate.FirstName = "Patient";
                patientInfoCreate.PatientName = "unknown-patient";
                patient = await CreatePatientAsync(patientInfoCreate);
                logger.Info("Patient created", patient.PatientId, patient.PatientName);
            }
            // The returned order belongs to the placeholder patient, not to the order identifier
            // that was asked for.
            var order = await CreateOrderAsync(patient.PatientId, "unprovisioning");
            logger.Info("Getting order");
            return order;
        }
    }
}
