/*
 * Names a standard that a quality check follows, with its own Guid and delete flag. The empty
 * constructor leaves Name null and Guid empty.
 */
using System;

namespace VelnoLin.Api.DeviceService.V4.Types
{
    public sealed class QualityCheckStandard
    {
        public QualityCheckStandard()
        {
        }

        public QualityCheckStandard(Guid guid, string name, bool isDeleted)
        {
            Guid = guid;
            Name = name;
            IsDeleted = isDeleted;
        }

        public Guid Guid { get; set; }
        public string Name { get; set; }
        public bool IsDeleted { get; set; }
    }
}
