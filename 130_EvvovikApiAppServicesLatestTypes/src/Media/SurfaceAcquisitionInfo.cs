/*
 * Describes a surface scan for one patient, order and jaw region, with flags for mesh normals,
 * user triggering and import notification.
 */
using System;
using System.IO;

namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class SurfaceAcquisitionInfo
    {
        public Guid PatientGuid { get; set; }
        public Guid OrderGuid { get; set; }
        public JawRegion JawRegion { get; set; }
        public bool SwapMeshNormals { get; set; }
        public bool WasTriggeredByUser { get; set; }
        public bool NotifyOnImport { get; set; } = true;

        /// <summary>
        /// Throws InvalidDataException when PatientGuid is Guid.Empty or when JawRegion holds a
        /// value outside its declared members, such as a cast integer; OrderGuid is not checked.
        /// </summary>
        public void Assert()
        {
            if (PatientGuid == Guid.Empty)
            {
                throw new InvalidDataException("Api call failed. Reason: The patient guid is not set.");
            }

            if (!Enum.IsDefined(typeof(JawRegion), JawRegion))
            {
                throw new InvalidDataException("Api call failed. Reason: The jaw region is invalid.");
            }
        }
    }
}
