using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceIndicator
{
    /// <summary>
    /// Interface for the acceptance indicator calculation
    /// </summary>
    public interface IAcceptanceIndicatorStep
    {
        /// <summary>
        /// Computes the acceptance indicator
        /// </summary>
        /// <param name="averagedAxialSlice">Volume slice</param>
        /// <param name="params">Types of the input parameters.</param>
        /// <param name="measuredDoseMean">Measured dose mean in nAnC.</param>
        AcceptanceIndicatorResult ComputeAcceptanceIndicator(IVolumeSlice<float> averagedAxialSlice, 
            (double DoseInRotationCenter, double ModulationTransferFunction50, double ContrastToNoiseRatio) @params, double measuredDoseMean);
    }
}
