/*
 * Looks up patients and pushes order changes through the API client returned by GetApiBaseClient.
 * A patient is first searched by patient id, and otherwise by first name, last name and birthdate,
 * keeping only results whose group name does not start with "Kdb". Order updates map acquisition
 * parameters into an update request and send it, logging API errors instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Api.Errors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Order;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Api.AppServices.Latest.Types.Order;
using Evvovik.Api.AppServices.Latest.Types.Patient;
using OrderExecutionMode = Evvovik.Api.AppServices.Latest.Types.Order.OrderExecutionMode;
using PatientSex = Evvovik.Api.AppServices.Latest.Types.Patient.Sex;

namespace Evvovik.Acquisition.SidexisDriver
{
    /// <inheritdoc />
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        /// <inheritdoc />
        public async Task<PatientInfo> GetPatientByPatientIdAsync(Patient patient)
        {
            if (!string.IsNullOrEmpty(patient.PatientId))
            {
                // A strict search on the patient id alone; when it returns no patients, the name
                // and birthdate search below runs instead.
                var result = await GetApiBaseClient().SearchPatientAsync(1, 0, null, null, null, null, patient.PatientId, null, SearchOrder.asc, SearchMode.strict);
                if (result.Count > 0)
                    return result.Patients.Single();
            }
            DateTime? nullable = patient.Birthdate;
            // Without a birthdate there is no fallback search, so a patient with neither a usable
            // id nor a birthdate yields null.
            if (!nullable.HasValue)
                return null;
            var patientList = await GetApiBaseClient().SearchPatientAsync(1, 0, patient.Firstname, patient.Lastname, patient.Birthdate, null, null, null, SearchOrder.asc, SearchMode.strict);
            // Keeps a patient only if CustomerData holds a "Gruppenname" token and the text before
            // its first ':' is not "Kdb". For example, "Kdb:7" is dropped and "Praxis:7" is kept.
            List<PatientInfo> patients = patientList.Patients.Where(p =>
                (string)p.CustomerData.SelectToken("Gruppenname") != null
                && p.CustomerData.SelectToken("Gruppenname").Value<string>()?.Split(':').FirstOrDefault().Equals("Kdb") ==
                false).ToList();
            if (patients.Count <= 0)
                return null;
            // Single throws if more than one patient passes the filter.
            return patients.Single();
        }

        /// <inheritdoc />
        public async Task UpdateOrderAsync(Guid orderId, OrderParams.AcquisitionOrderParams orderParams, DeviceProgram deviceProgram)
        {

            try
            {
                string deviceId;
                // A device program's ProgramId takes precedence over the DeviceId in the order
                // parameters.
                if (deviceProgram == null)
                    deviceId = orderParams.DeviceId;
                else
                    deviceId = deviceProgram.ProgramId;
                // Sex maps MALE to male and FEMALE to female; any other value becomes unknown.
                OrderUpdateInfo request = new OrderUpdateInfo
                {
                    AccessionNumber = orderParams.AccessionNumber,
                    DeviceId = deviceId,
                    Patient = new OrderPatientSnapshot
                    {
                        Birthdate = orderParams.Patient.Birthdate,
                        Firstname = orderParams.Patient.Firstname,
                        Lastname = orderParams.Patient.Lastname,
                        PatientId = orderParams.Patient.PatientId,
                        Height = orderParams.PatientHeight,
                        Weight = orderParams.PatientWeight,
                        Sex = orderParams.Patient.Sex == Acquisition.Common.Defines.Sex.MALE ? PatientSex.male : (orderParams.Patient.Sex == Acquisition.Common.Defines.Sex.FEMALE ? PatientSex.female : PatientSex.unknown)
                    },
                    OrderCode = orderParams.OrderCode,
                    OrderName = orderParams.OrderName,
                    Comment = orderParams.Comment,
                    Plan = orderParams.Plan,
                    ExecutionMode = (OrderExecutionMode?)orderParams.ExecutionMode
                };
                _logger.Debug("Update order request: " + JsonConvert.SerializeObject(request));
   
                await GetApiBaseClient().UpdateOrderAsync(orderId, request);
            }
            catch (ApiException ex)
            {
                // Only ApiException is caught here, and it is logged, not rethrown, so the caller
                // cannot see the failure; other exceptions still propagate.
                _logger.Error("Could not update order in the dcs", ex);
            }
        }

        /// <inheritdoc />
        public async Task UpdateOrderStateAsync(Guid guid, OrderState orderState)
        {
            
            // Any exception from the state update is swallowed without logging, so a failure is
            // silent to both the caller and the log.
            try
            {
                var orderInfo = await GetApiBaseClient().UpdateOrderStateAsync(guid, orderState);
                _logger.Debug(JsonConvert.SerializeObject(orderInfo));
            }
            catch (Exception)
            {
            }
            
            
        }
    }
}
