/*
 * Pairs an array of PatientInfo with an OverallCount; the two are set separately, so the count
 * need not equal the array's length.
 */
namespace Evvovik.Api.AppServices.V4.Types.Patient
{
    public class PatientList
    {
        private int _overallCount;
        private PatientInfo[] _patients;

        public int OverallCount
        {
            get => _overallCount;
            set { _overallCount = value; }
        }

        public PatientInfo[] Patients
        {
            get => _patients;
            set { _patients = value; }
        }
    }
}
