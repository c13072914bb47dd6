/*
 * A quality check standard with a Guid, a name and a deleted flag. The four-argument constructor
 * and QualityChecks are marked Obsolete.
 */
using System;
using System.Collections.Generic;

namespace Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService
{
    public sealed class QualityCheckStandard
    {
        public QualityCheckStandard()
        {
        }

        /// <summary>
        /// Leaves QualityChecks null.
        /// </summary>
        public QualityCheckStandard(Guid guid, string name, bool isDeleted)
        {
            Guid = guid;
            Name = name;
            IsDeleted = isDeleted;
        }

        [Obsolete]
        public QualityCheckStandard(Guid guid, string name, bool isDeleted, IEnumerable<QualityCheckInfo> qualityChecks)
        {
            Guid = guid;
            Name = name;
            IsDeleted = isDeleted;
            QualityChecks = qualityChecks;
        }

        public Guid Guid { get; set; }

        public string Name { get; set; }

        public bool IsDeleted { get; set; }

        [Obsolete]
        public IEnumerable<QualityCheckInfo> QualityChecks { get; set; }

        public override string ToString()
        {
            return $"[Name: {Name}; GUID: {Guid}; IsDeleted: {IsDeleted}";
        }
    }
}
