namespace Evvovik.Api.AppServices.V5.Types.Media;

/// <summary>
/// Informs about the header of a 3D volume.
/// </summary>
public class VolumeHeader
{
	/// <summary>
	/// Counts of zero are not rejected here, so a header that was never filled in reads as an empty
	/// volume. Total voxels are X*Y*Z, e.g. 512*512*400 gives 104,857,600, which exceeds int range
	/// once multiplied by bytes per voxel.
	/// </summary>
	private int voxelCountX;

	private int voxelCountY;

	private int voxelCountZ;

	/// <summary>
	/// Sizes are plain doubles with no unit fixed by this type, and nothing here rejects zero or
	/// negative values.
	/// </summary>
	private double voxelSizeX;

	private double voxelSizeY;

	private double voxelSizeZ;

	/// <summary>
	/// Nothing enforces that DataBitsPerVoxel stays within BitsPerVoxel; e.g. 16 bits per voxel
	/// with 12 data bits leaves 4.
	/// </summary>
	private int bitsPerVoxel;

	private int dataBitsPerVoxel;

	/// <summary>
	/// Null until set, since no default is assigned; callers comparing against "None" must handle
	/// null.
	/// </summary>
	private string compressionType;

	/// <summary>
	/// The number of voxels in an arbitrary x-direction.
	/// </summary>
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

	/// <summary>
	/// The number of voxels in an arbitrary y-direction.
	/// </summary>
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

	/// <summary>
	/// The number of voxels in an arbitrary z-direction.
	/// </summary>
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
	/// The size of a voxel in an arbitrary x-direction.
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

	/// <summary>
	/// The size of a voxel in an arbitrary y-direction.
	/// </summary>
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

	/// <summary>
	/// The size of a voxel in an arbitrary z-direction.
	/// </summary>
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

	/// <summary>
	/// The number of bits per voxel which may include metadata.
	/// </summary>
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
	/// Some voxels may have some metadata added. This is the numbers of bits for metadata per voxel.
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

	/// <summary>
	/// Unique string representing the compression method used. "None" is most interoperable.
	/// </summary>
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

	/// <summary>
	/// Parameterless constructor required for serialized instance creation.
	/// </summary>
	public VolumeHeader()
	{
	}
}
