/*
 * Converts a nullable ParamBaseClass into a non-nullable ParamBaseWrapper for the report models.
 */
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.Report.Templates
{
    public static class ParamBaseClassExtensions
    {
        public static ParamBaseWrapper ToParamBaseWrapper(this ParamBaseClass paramBaseClass)
        {
            // Null Passed becomes false and null Value becomes 0, so a source with both unset
            // yields Passed false and Value 0; a null paramBaseClass throws
            // NullReferenceException.
            return new ParamBaseWrapper
            {
                Passed = paramBaseClass.Passed ?? false,
                Value = paramBaseClass.Value ?? 0,
                Reference = paramBaseClass.Reference,
                LowerTolerance = paramBaseClass.LowerTolerance,
                UpperTolerance = paramBaseClass.UpperTolerance
            };
        }
    }
}
