/*
 * Splits a hardware set name at its last underscore: the part before it names the type, found by
 * case-insensitive substring search, and the part after it is the UID. For "Pan_Unit_42", the type
 * part is "Pan_Unit" (PAN) and the UID is "42". Callers must check CanParse first: without an
 * underscore the separator index is -1, and the Substring(0, -1) in GetHwSetType throws.
 */
using System;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Migrators.HardwareSet
{
    internal class HardwareSetUidParser
    {
        private string _hardwareSetName;

        public HardwareSetUidParser(string hardwareSetName)
        {
            if (string.IsNullOrEmpty(hardwareSetName))
            {
                throw new ArgumentNullException(nameof(hardwareSetName));
            }

            _hardwareSetName = hardwareSetName;
        }

        internal bool CanParse()
        {
            return _hardwareSetName.Contains("_");
        }

        internal string GetUid()
        {
            int separatorIndex = GetSeparatorIndex();
            // Without an underscore the index is -1, so -1 + 1 = 0 and the whole name is returned.
            return _hardwareSetName.Substring(separatorIndex + 1);
        }

        private int GetSeparatorIndex()
        {
            return _hardwareSetName.LastIndexOf('_');
        }

        internal HardwareSetType GetHwSetType()
        {
            int separatorIndex = GetSeparatorIndex();
            string hardwareSetType = _hardwareSetName.Substring(0, separatorIndex);
            return GetHardwareSetType(hardwareSetType);
        }

        private HardwareSetType GetHardwareSetType(string hardwareSetType)
        {
            // Tokens are tested in order, so a prefix holding both PAN and CEPH yields PAN;
            // "ThreeDee" and "DVT" both give DVT.
            if (hardwareSetType.IndexOf("PAN", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return HardwareSetType.PAN;
            }

            if (hardwareSetType.IndexOf("CEPH", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return HardwareSetType.CEPH;
            }

            if (hardwareSetType.IndexOf("THREEDEE", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                hardwareSetType.IndexOf("DVT", StringComparison.InvariantCultureIgnoreCase) >= 0)
            {
                return HardwareSetType.DVT;
            }

            throw new ArgumentOutOfRangeException(nameof(hardwareSetType), hardwareSetType,
                    "Hardware set type must be of type PAN, Ceph, THREEDEE or DVT.");
        }
    }
}
