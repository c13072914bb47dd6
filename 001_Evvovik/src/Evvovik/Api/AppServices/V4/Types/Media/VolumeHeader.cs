namespace Evvovik.Api.AppServices.V4.Types.Media
{
    /// <summary>
    /// A VGI-Volume to be imported on CAD. 
    /// </summary>
    public class VolumeHeader
    {
        /// <summary>
        /// Gets or sets the count of voxel in X-Direction
        /// </summary>
        public int VoxelCountX { get; set; }

        /// <summary>
        /// Gets or sets the count of voxel in Y-Direction
        /// </summary>
        public int VoxelCountY { get; set; }

        /// <summary>
        /// Gets or sets the count of voxel in Z-Direction
        /// </summary>
        public int VoxelCountZ { get; set; }

        /// <summary>
        /// Gets or sets the size of a voxel in X-Direction (in mm)
        /// </summary>
        public double VoxelSizeX { get; set; }

        /// <summary>
        /// Gets or sets the size of a voxel in Y-Direction (in mm)
        /// </summary>
        public double VoxelSizeY { get; set; }

        /// <summary>
        /// Gets or sets the size of a voxel in Z-Direction (in mm)
        /// </summary>
        public double VoxelSizeZ { get; set; }

        /// <summary>
        /// Gets or sets one voxel bits in total
        /// </summary>
        public int BitsPerVoxel { get; set; }

        /// <summary>
        /// Gets or sets the bits used to represent actual real voxel data uniquely (bits per voxel can be larger because of color images)
        /// </summary>
        public int DataBitsPerVoxel { get; set; }

        /// <summary>
        /// Gets or sets the name of the compression used for storing volume data
        /// </summary>
        /// <remarks>
        /// Currently only "None" and "Zlib" are supported.
        /// </remarks>
        public string CompressionType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="VolumeHeader"/> class.
        /// </summary>
        public VolumeHeader()
        {
        }
    }
}
