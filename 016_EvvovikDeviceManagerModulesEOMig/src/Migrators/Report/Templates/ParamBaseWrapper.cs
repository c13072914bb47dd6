/*
 * Non-nullable result of one checked parameter: pass flag, measured value, reference, and lower
 * and upper tolerance, all auto-properties that skip SetProperty.
 */
using Evvovik.DeviceManager.Common.Tools.Mvvm;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public class ParamBaseWrapper : BindableBase
    {
        public bool Passed { get; set; }
        public double Reference { get; set; }
        public double Value { get; set; }
        public double LowerTolerance { get; set; }
        public double UpperTolerance { get; set; }
    }
}
