/*
 * Pairs an array of PatientInfo with an OverallCount. The two are set independently, so the count
 * need not match the array's length.
 */
namespace Evvovik.Api.AppServices.V3.Types.Patient
{
    public class PatientList
    {
        private int overallCount;

        public int OverallCount
        {
            get => overallCount;
            set => overallCount = value;
        }

        private PatientInfo[] patients;

        public PatientInfo[] Patients
        {
            get => patients;
            set => patients = value;
        }
    }
}
