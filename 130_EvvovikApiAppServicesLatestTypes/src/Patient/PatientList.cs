/*
 * Pairs a patient array with a separate OverallCount; nothing here keeps the two in step.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Patient
{
    public class PatientList
    {
        public int OverallCount { get; set; }
        public PatientInfo[] Patients { get; set; }
    }
}
