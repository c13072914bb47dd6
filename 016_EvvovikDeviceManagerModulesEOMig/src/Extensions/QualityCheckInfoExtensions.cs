/*
 * Maps an acquisition-side quality check to a QualityCheckStandard built from a fixed Guid, a
 * localized name and false. The hardware subtype is tested before the check type, so THREEDEE and
 * PAN sets always get the DIN standard whatever their check type. For other sets the check type
 * chooses between the Evvovik and DIN standards.
 */
using System;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Modules.EO.MigrationModule.Properties;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Extensions
{
    static class QualityCheckInfoExtensions
    {
        public static QualityCheckStandard GetDevManQualityCheckStandard(this Evvovik.Acquisition.Common.Defines.Order.OrderInfos.QualityCheckInfo qualityCheckInfo)
        {
            // The null-conditional reads turn a null info or a null QualityCheckType into null
            // here instead of throwing; the final throw deals with that case.
            var checkType = qualityCheckInfo?.QualityCheckType?.CheckType;
            var hardwareType = qualityCheckInfo?.QualityCheckType?.SubType;
            if (hardwareType == HARDWARE_SET_TYPE.THREEDEE || hardwareType == HARDWARE_SET_TYPE.PAN)
            {
                // This Guid is also used for DIN161_6868 below, so both paths map to the same
                // standard record.
                return new QualityCheckStandard(new Guid("C297D00B-E8E6-4C8F-B4CF-B14AB1DBE34F"),
                    Resources.QualityCheckStandardName_DIN, false);
            }
            if (checkType != null)
                switch (checkType.Value)
                {
                    case Evvovik.Acquisition.Common.Defines.QualityCheckType.CheckTypeEnum.Evvovik:
                        return new QualityCheckStandard(new Guid("D0B441E3-C656-4C71-9DCA-E6A89188C51D"),
                            Resources.QualityCheckStandardName_Evvovik, false);
                    case Evvovik.Acquisition.Common.Defines.QualityCheckType.CheckTypeEnum.DIN161_6868:
                        return new QualityCheckStandard(new Guid("C297D00B-E8E6-4C8F-B4CF-B14AB1DBE34F"),
                            Resources.QualityCheckStandardName_DIN, false);
                    default:
                        // Any check type other than Evvovik or DIN161_6868 is rejected instead of
                        // being given a default standard.
                        throw new ArgumentOutOfRangeException();
                }
            // Reached only when the check type is null and the subtype is neither THREEDEE nor
            // PAN, which includes a null qualityCheckInfo.
            throw new ArgumentNullException(nameof(qualityCheckInfo), "QualityCheckType seems to be null");
        }
    }
}
