namespace Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility
{
    /// <summary>
    /// Interface for the dose reproducibility calculation
    /// </summary>
    public interface IDoseReproducibilityStep
    {
        /// <summary>
        /// Computes the dose reproducibility
        /// </summary>
        /// <param name="meanMeasuredDose">Mean measured dose in nAnC.</param>
        /// <param name="focusDetectorDistance">Overall tube-detector distance (z1 + z2) [mm].</param>
        /// <param name="focusRotationCenterDistance">Distance between focus and rotation center (z1) [mm].</param>
        /// <param name="radiatedDetectorWidth">Horizontal detector radiated field width [cm].</param>
        /// <param name="volumeDiameter">DIN Volume diameter (cm).</param>
        /// <returns>Reproducibility result</returns>
        DoseReproducibilityResult ComputeDoseReproducibility(double meanMeasuredDose, 
            double focusDetectorDistance, double focusRotationCenterDistance, double radiatedDetectorWidth, double volumeDiameter);
    }
}
