/*
 * Describes a surface acquisition for a patient, order and jaw region, with flags for swapping
 * mesh normals, user triggering and import notification. Assert throws InvalidDataException when
 * the values fail its checks.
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
        /// <summary>
        /// Defaults to true, so a new instance notifies on import unless it is cleared.
        /// </summary>
        public bool NotifyOnImport { get; set; } = true;
        public void Assert()
        {
            if (OrderGuid == Guid.Empty)
            {
                throw new InvalidDataException($"{nameof(OrderGuid)} is {Guid.Empty}!");
            }

            // Rejects any numeric JawRegion value, such as one cast from an integer, that is not a
            // declared member.
            if (!Enum.IsDefined(typeof(JawRegion), JawRegion))
            {
                throw new InvalidDataException($"unknown {nameof(JawRegion)}!");
            }
        }
    }
}
