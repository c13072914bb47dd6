using System.Linq;
using Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility;

namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseConstancy
{
    /// <summary>
    /// Interface for the yearly dose constancy calculation
    /// </summary>
    public interface IDoseConstancyStep
    {
        /// <summary>
        /// Computes the dose constancy from acceptance check results
        /// </summary>
        /// <param name="measuredDose">Measured dose in nAnC.</param>
        /// <param name="previousCheckResult">The target aDP [mGy cm²].</param>
        /// <param name="focusDetectorDistance">Overall tube-detector distance (z1 + z2) [mm].</param>
        /// <param name="focusRotationCenterDistance">Distance between focus and rotation center (z1) [mm].</param>
        /// <param name="radiatedDetectorWidth">Horizontal detector radiated field width [cm].</param>
        /// <param name="volumeDiameter">DIN Volume diameter (cm).</param>
        /// <returns>DoseConstancyResult</returns>
        DoseConstancyResult ComputeYearlyDoseConstancy(double measuredDose, DoseReproducibilityResult previousCheckResult, double focusDetectorDistance,
            double focusRotationCenterDistance, double radiatedDetectorWidth, double volumeDiameter);
    }
}
