/*
 * Registers a quality-check standard type in the container against IQualityCheckStandard, using
 * the type's full name as the registration name.
 */
using Evvovik.DeviceManager.API.V1.Common.Modularity;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityCheckStandards
{
    public static class QualityCheckStandardExtensions
    {
        public static void RegisterQualityCheckStandard<TQualityCheckStandard>(this IIoCContainer container)
            where TQualityCheckStandard : IQualityCheckStandard
        {
            container.Register<IQualityCheckStandard, TQualityCheckStandard>(typeof(TQualityCheckStandard).FullName ?? "");
        }
    }
}
