/*
 * Resolves a Patient to a PatientInfo, first by looking it up by patient number, and creates it
 * only when that lookup throws an ApiException whose Retries is below 500. Both paths copy the
 * resulting PatientId back onto the passed patient.
 */
using System;
using System.Threading.Tasks;
using Api.Errors;
using Newtonsoft.Json;
using Evvovik.Acquisition.AcquisitionServer.Core;
using Evvovik.Acquisition.Common.CommonTypes;
using Evvovik.Acquisition.Common.Configuration;
using Microsoft.Extensions.Options;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Logging;
using Evvovik.Acquisition.Common.Options;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.Localization;
using Evvovik.Api.AppServices.Latest.ServiceProxy;
using Evvovik.Api.AppServices.Latest.Types.Environment;
using Evvovik.Api.AppServices.Latest.Types.Patient;

namespace Evvovik.Acquisition.SidexisDriver
{
    public partial class SidexisServerWrapper : ISidexisServerWrapper
    {
        public async Task<PatientInfo> Create(Patient patient)
        {
            if (patient == null)
                throw new ArgumentNullException(nameof(patient));

            try
            {
                // On success the patient gets the found PatientId and creation is skipped. Other
                // exceptions, or Retries of 500 or more, propagate to the caller.
                var patientInfo = await _serviceClient.GetOnePatientByPatientNumberAsync(patient.PatientNumber);
                patient.PatientId = patientInfo.PatientId;

                return patientInfo;
            }
            catch (ApiException ex) when (ex.Retries < 500)
            {
                _logger.Warn("Please use the script {0} for cleaning up old workflow cases. If you are still affected then your Sidexis installation contains a corrupted patient: {1}",
                    patient.PatientNumber);
            }

            var now = DateTime.Now;
            // The number is rebuilt from the current local time, so it differs between calls, and
            // the lookup below uses the updated patient.
            patient.PatientNumber = "<patient-number-prefix>" + now.ToString("<patient-number-date-format>");

            var date = (DateTime) patient.DateOfBirth;
            // For example, a DateOfBirth in year 1 is replaced with the current time, while years
            // from 1753 upward are kept.
            if (date.Year < 1753)
                patient.DateOfBirth = DateTime.Now;

            var matchingPatient = await GetPatientInfoFromSidexis(patient);
            // Creation happens only when GetPatientInfoFromSidexis returned no match, so an
            // existing record is reused.
            if (matchingPatient == null)
                matchingPatient = await _serviceClient.CreateOnePatientAsync(patient.PatientInfo);

            patient.PatientId = matchingPatient.PatientId;

            return matchingPatient;
        }
    }
}
