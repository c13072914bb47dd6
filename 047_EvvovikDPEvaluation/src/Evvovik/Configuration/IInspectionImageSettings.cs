/*
 * Reports which views to export (sagittal, coronal, axial, projection) as flags, plus the coronal
 * and axial slice positions as doubles.
 */
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.Evvovik.Configuration
{
    public interface IInspectionImageSettings
    {
        bool ExportSagittal { get; }
        bool ExportCoronal { get; }
        bool ExportAxial { get; }
        bool ExportProjection { get; }

        double CoronalSlicePosition { get; }
        double AxialSlicePosition { get; }
    }
}
