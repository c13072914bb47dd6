/*
 * VolumeHeader holds a volume's grid size as voxel counts, per-axis voxel sizes, two bit depths
 * and a compression label. VolumeUploadInfo holds a single upload URL string. Neither type
 * validates its values or relates them to one another.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class VolumeHeader
    {
        /// <summary>
        /// Counts are int, so a voxel total multiplied in int can overflow: 2000 × 2000 × 2000 is
        /// 8,000,000,000, beyond Int32.MaxValue.
        /// </summary>
        private int voxelCountX;
        private int voxelCountY;
        private int voxelCountZ;
        private double voxelSizeX;
        private double voxelSizeY;
        private double voxelSizeZ;
        /// <summary>
        /// The two bit depths are stored independently, and nothing here requires dataBitsPerVoxel
        /// to be at most bitsPerVoxel.
        /// </summary>
        private int bitsPerVoxel;
        private int dataBitsPerVoxel;
        /// <summary>
        /// Free text with no default; it is null until assigned.
        /// </summary>
        private string compressionType;

        public int VoxelCountX
        {
            get => voxelCountX;
            set => voxelCountX = value;
        }

        public int VoxelCountY
        {
            get => voxelCountY;
            set => voxelCountY = value;
        }

        public int VoxelCountZ
        {
            get => voxelCountZ;
            set => voxelCountZ = value;
        }

        public double VoxelSizeX
        {
            get => voxelSizeX;
            set => voxelSizeX = value;
        }

        public double VoxelSizeY
        {
            get => voxelSizeY;
            set => voxelSizeY = value;
        }

        public double VoxelSizeZ
        {
            get => voxelSizeZ;
            set => voxelSizeZ = value;
        }

        public int BitsPerVoxel
        {
            get => bitsPerVoxel;
            set => bitsPerVoxel = value;
        }

        public int DataBitsPerVoxel
        {
            get => dataBitsPerVoxel;
            set => dataBitsPerVoxel = value;
        }

        public string CompressionType
        {
            get => compressionType;
            set => compressionType = value;
        }
    }


    public class VolumeUploadInfo
    {
        private string uploadUrl;

        public string UploadUrl
        {
            get => uploadUrl;
            set => uploadUrl = value;
        }
    }
}
