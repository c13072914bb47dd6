/*
 * Describes the layout of a volume's voxel data: how many voxels lie along each of three axes, the
 * size of a voxel along each axis, how many bits each voxel occupies and carries, and a
 * compression type string. All nine values sit in fields behind properties that store whatever
 * they are given.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public class VolumeHeader
    {
        /// <summary>
        /// The counts are int, so a caller multiplying all three must widen first: 2048 × 2048 ×
        /// 2048 = 8,589,934,592, which is past int.MaxValue of 2,147,483,647.
        /// </summary>
        private int voxelCountX;
        private int voxelCountY;
        private int voxelCountZ;
        private double voxelSizeX;
        private double voxelSizeY;
        private double voxelSizeZ;
        private int bitsPerVoxel;
        private int dataBitsPerVoxel;
        private string compressionType;

        public int VoxelCountX
        {
            get
            {
                return voxelCountX;
            }
            set
            {
                voxelCountX = value;
            }
        }

        public int VoxelCountY
        {
            get
            {
                return voxelCountY;
            }
            set
            {
                voxelCountY = value;
            }
        }

        public int VoxelCountZ
        {
            get
            {
                return voxelCountZ;
            }
            set
            {
                voxelCountZ = value;
            }
        }

        /// <summary>
        /// The sizes are doubles and are not checked here, so zero or negative values are stored as
        /// given.
        /// </summary>
        public double VoxelSizeX
        {
            get
            {
                return voxelSizeX;
            }
            set
            {
                voxelSizeX = value;
            }
        }

        public double VoxelSizeY
        {
            get
            {
                return voxelSizeY;
            }
            set
            {
                voxelSizeY = value;
            }
        }

        public double VoxelSizeZ
        {
            get
            {
                return voxelSizeZ;
            }
            set
            {
                voxelSizeZ = value;
            }
        }

        public int BitsPerVoxel
        {
            get
            {
                return bitsPerVoxel;
            }
            set
            {
                bitsPerVoxel = value;
            }
        }

        /// <summary>
        /// DataBitsPerVoxel is a separate field from BitsPerVoxel, and nothing here keeps it at or
        /// below BitsPerVoxel.
        /// </summary>
        public int DataBitsPerVoxel
        {
            get
            {
                return dataBitsPerVoxel;
            }
            set
            {
                dataBitsPerVoxel = value;
            }
        }

        public string CompressionType
        {
            get
            {
                return compressionType;
            }
            set
            {
                compressionType = value;
            }
        }

        public VolumeHeader()
          : base()
        {
        }
    }
}
