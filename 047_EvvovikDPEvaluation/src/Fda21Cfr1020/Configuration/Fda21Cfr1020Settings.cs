/*
 * Holds fixed evaluation and inspection-image settings, all set once in the constructor and
 * read-only afterwards, so one instance can serve as both step settings and image settings; only
 * the axial and coronal slice positions vary with the volume size.
 */
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Configuration
{
    public sealed class Fda21Cfr1020Settings : IStepsSettings, IInspectionImageSettings
    {
        public Fda21Cfr1020Settings(VolumeSize volumeSize)
        {
            ContrastAttenuationFactors = new ContrastAttenuationFactors(pa6: 0.24103859277515488d, pom: 0.30565618012125323);
            MinVariationThreshold = 0.01d;
            MinGVOffset = 25d;

            RenderRegionsOfInterest = false;

            ExportAxial = true;
            ExportCoronal = true;
            ExportSagittal = true;

            // The sagittal position is the same for every volume size; only the branches below
            // change the axial and coronal positions.
            SagittalSlicePosition = 0.5d;

            // Vol_17x13 gives axial 0.4 and coronal 0.6, Vol_11x10 gives axial 0.5 and coronal
            // 0.4, and any other size falls through to 0.5 for both.
            if (VolumeSize.Vol_17x13 == volumeSize)
            {
                AxialSlicePosition = 0.4d;
                CoronalSlicePosition = 0.6d;
            }
            else if (VolumeSize.Vol_11x10 == volumeSize)
            {
                AxialSlicePosition = 0.5d;
                CoronalSlicePosition = 0.4d;
            }
            else
            {
                AxialSlicePosition = 0.5d;
                CoronalSlicePosition = 0.5d;
            }
        }

        public double AxialSlicePosition { get; }

        public double CoronalSlicePosition { get; }

        public bool ExportAxial { get; }

        public bool ExportCoronal { get; }

        public bool ExportSagittal { get; }

        public ContrastAttenuationFactors ContrastAttenuationFactors { get; }

        public double MinGVOffset { get; }

        public double MinVariationThreshold { get; }

        public bool RenderRegionsOfInterest { get; }

        public double SagittalSlicePosition { get; }
    }
}
