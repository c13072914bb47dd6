/*
 * Holds the settings for a filtered back-projection reconstruction and serializes to XML under the
 * root element "Params". The constructors chain: the parameterless one sets defaults, the
 * type-taking one adjusts interpolation for CPU types, and the volume one then fills in volume
 * geometry from a shared table. The obsolete slice properties sit beside the
 * SliceModeReconstruction list, and Clone gives each copy its own list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.FBPRCU
{
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class FBPRCUParameter : FBPRCUParameterBase
    {
        private int _sliceNumber = 0;
        private VolumeSliceOrientation _sliceOrientation;
        /// <summary>
        /// Public field set to an empty list in the constructor. Clone copies it, so it must not be
        /// null at that point.
        /// </summary>
        public List<SliceDefinition> SliceModeReconstruction;

        /// <summary>
        /// Creates a new FBPRCUParameter
        /// </summary>
        public FBPRCUParameter()
        {
            BufferSize = 40; // in KWords !!!
            BlockSizeX = 256;
            BlockSizeY = 128;
            FbprcuType = FBPRCUType.GPU_AMP;
            InterpolationMode = InterpolationMode.LINEAR;
            NormalizeToNumProjections = false;
            TracePoints = null;
            SliceModeReconstruction = new List<SliceDefinition>();
        }

        /// <summary>
        /// The this() call applies all the defaults first. Only CPU_FAST and CPU_REFERENCE switch
        /// to nearest-neighbour interpolation; the GPU types keep LINEAR.
        /// </summary>
        public FBPRCUParameter(FBPRCUType rcuType) : this()
        {
            FbprcuType = rcuType;
            if (rcuType == FBPRCUType.CPU_FAST || rcuType == FBPRCUType.CPU_REFERENCE)
            {
                InterpolationMode = InterpolationMode.NEAREST_NEIGHBOUR;
            }
        }

        public FBPRCUParameter(
            FBPRCUType rcuType,
            P2K_EO_FCTID_TYPE volArea,
            P2K_EO_FCTID_TYPE resolution,
            P2K_EO_FCTID_TYPE jawRegion,
            bool forMAR
            )
            : this(rcuType)
        {
            // The four lookup values are combined into one key string, so each combination of
            // area, resolution, jaw region and MAR selects its own volume definition.
            var volumeId = ConeBeamRCUCommon.BuildVolumeIdString(volArea, resolution, jawRegion, forMAR);
            var volDef = ConeBeamRCUCommon.VolumeDefinition[volumeId];

            // X and Y both take the diameter, and the isotropic voxel size is applied to all three
            // axes.
            VolSizeX = volDef.diameter;
            VolSizeY = volDef.diameter;
            VolSizeZ = volDef.height;
            VoxelSizeX = volDef.isoVoxelSize;
            VoxelSizeY = volDef.isoVoxelSize;
            VoxelSizeZ = volDef.isoVoxelSize;

            // A 5x5 area drops the buffer from the default 40 to 16; every other area keeps 40.
            if (volArea == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_3D_AREA_5X5) BufferSize = 16;
        }

        public int BufferSize { get; set; }
        public int BlockSizeX { get; set; }
        public int BlockSizeY { get; set; }
        public FBPRCUType FbprcuType { get; set; }
        public InterpolationMode InterpolationMode { get; set; }
        public bool NormalizeToNumProjections { get; set; }

        [Obsolete("SliceMode is obsolete, use SliceModeReconstruction instead")]
        public bool SliceMode { get; set; }

        [Obsolete("SliceNumber is obsolete, use SliceModeReconstruction instead")]
        public int SliceNumber
        {
            get => _sliceNumber;
            set
            {
                _sliceNumber = value;
            }
        }

        [Obsolete("SliceOrientation is obsolete, use SliceModeReconstruction instead")]
        public VolumeSliceOrientation SliceOrientation
        {
            get => _sliceOrientation;
            set
            {
                // Custom is rejected; every other orientation is stored as given.
                if (value == VolumeSliceOrientation.Custom)
                    throw new ArgumentException(string.Format("Custom Slice Orientation not allowed"));
                _sliceOrientation = value;
            }
        }

        /// <summary>
        /// Null by default, as set in the parameterless constructor.
        /// </summary>
        public List<Point3D> TracePoints { get; set; }

        /// <summary>
        /// Hides the base Clone and gives the copy a new list with the same entries. Adding or
        /// removing slices on the clone then leaves this instance unchanged. A null
        /// SliceModeReconstruction makes the List constructor throw ArgumentNullException.
        /// </summary>
        new public FBPRCUParameter Clone()
        {
            var clone = (FBPRCUParameter)base.Clone();
            clone.SliceModeReconstruction =
                new List<SliceDefinition>((IEnumerable<SliceDefinition>)SliceModeReconstruction);
            return clone;
        }
    }

    public enum FBPRCUType
    {
        CPU_REFERENCE = 0,
        /// <summary>
        /// The implicit values run on from CPU_REFERENCE = 0, as the trailing notes show.
        /// </summary>
        CPU_FAST, // = 1
        GPU_AMP, // = 2
        GPU_OPENCL // = 3
    }
}
