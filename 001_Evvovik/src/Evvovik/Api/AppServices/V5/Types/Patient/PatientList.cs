/*
 * Pairs a count with an array of PatientInfo, each held in a plain pass-through property.
 */
namespace Evvovik.Api.AppServices.V5.Types.Patient
{
    public class PatientList
    {
        // Fields...
        private int overallCountValue;
        private PatientInfo[] patientsValue;

        // Properties
        public int OverallCount
        {
            get
            {
                return this.overallCountValue;
            }
            set
            {
                this.overallCountValue = value;
            }
        }

        public PatientInfo[] Patients
        {
            get
            {
                return this.patientsValue;
            }
            set
            {
                this.patientsValue = value;
            }
        }
    }
}
