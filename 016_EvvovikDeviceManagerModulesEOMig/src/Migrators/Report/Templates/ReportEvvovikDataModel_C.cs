
/*
 * Holds image quality results as nullable auto-properties: a measured value and a pass flag for
 * each numbered check, plus visual checks. No setter here has logic, so every property starts as
 * null and keeps whatever is assigned.
 */
namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class ReportEvvovikDataModel_C : BaseReportDataModel
    {
        // 2.1 Grauwertunterschied
        public double? GrayValue { get; set; }
        /// <summary>
        /// Set independently of GrayValue; nothing here compares the value with a limit. The same
        /// holds for each value and pass flag pair below.
        /// </summary>
        public bool? GrayValuePass { get; set; }

        // 2.2 Signal-/Rauschverhältnis
        public bool? SNRPass { get; set; }
        public double? SNRValue { get; set; }

        // 2.3 Low-Contrast Detectability
        public double? LowContrastValue { get; set; }
        public bool? LowContrastPass { get; set; }

        // 2.4 Ortsauflösung (MTF 10%)
        public double? MTF10Value { get; set; }
        public bool? MTF10Pass { get; set; }

        /// <summary>
        /// These two properties sit after 2.4 and have no numbered heading of their own.
        /// </summary>
        public bool? NoArtifactsVisible { get; set; }
        public double? LengthMeasurement { get; set; }

        // 2.5 Visuelle Überprüfung
        public bool? DiaphragmBorderVisible { get; set; }
        public bool? HighContrastResolutionOkay { get; set; }
    }
}
