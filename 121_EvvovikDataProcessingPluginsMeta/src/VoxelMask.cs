using System.Collections.Generic;
using System.IO;

namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common
{
	/// <summary>
	/// Parsed image of a metal voxel mask file: a fixed header followed by VoxelMaskSize entries,
	/// read in file order.
	/// </summary>
	public class VoxelMask
	{
		public class VMHeader
		{
			public string Identifier { get; private set; }

			public uint VolSizeX { get; private set; }        // Voxel-Volumen X-Dimension [Voxel]
			public uint VolSizeY { get; private set; }        // Voxel-Volumen Y-Dimension [Voxel]
			public uint VolSizeZ { get; private set; }        // Voxel-Volumen Z-Dimension [Voxel]
			
			public uint RawProjSize { get; private set; }     // Rohdatenprojektion enthält die Dimensionen Rohdatenprojektion-X-Dimension [Detektorpixel] = Rohdatenprojektion-Y-Dimension [Detektorpixel] 
			public uint RawProjNum { get; private set; }      // Anzahl der Rohdatenprojektionen

			public double VoxelSizeX { get; private set; }    // physikalische Ausdehnung eines Voxels in X [mm]
			public double VoxelSizeY { get; private set; }    // physikalische Ausdehnung eines Voxels in Y [mm]
			public double VoxelSizeZ { get; private set; }    // physikalische Ausdehnung eines Voxels in Z [mm]

			public double VolumeOriginX { get; private set; } // Ursprung des Rekonstruktionsvolumens in X [mm]
			public double VolumeOriginY { get; private set; } // Ursprung des Rekonstruktionsvolumens in Y [mm]
			public double VolumeOriginZ { get; private set; } // Ursprung des Rekonstruktionsvolumens in Z [mm]

			public bool VolumeIsTransposed { get; private set; }     // !=0, wenn das Rekonstruktionsvolumen transponiert wird
			public double MetalThreshold { get; private set; }       // Wert, ab dem die Voxel als Metall interpretiert wurden

			public uint VoxelMaskSize { get; private set; }         // Anzahl an segmentierten Voxel
			public uint PixelMaskSize { get; private set; }         // Anzahl an segmentierten Pixel der Rohdatenprojektion

			public uint FileSize { get; private set; }

			public static VMHeader Read(byte[] data) => Read(new BinaryReader(new MemoryStream(data, false)));
			public static VMHeader Read(BinaryReader br)
			{
				// Field order here is the on-disk layout; reordering any assignment shifts every
				// later field. BinaryReader reads little-endian, so the header spans 4 + 5*4 + 6*8
				// + 8 + 8 + 3*4 = 100 bytes.
				return new VMHeader
				{
					Identifier = new string(br.ReadChars(4)),

					VolSizeX = br.ReadUInt32(),
					VolSizeY = br.ReadUInt32(),
					VolSizeZ = br.ReadUInt32(),
					
					RawProjSize = br.ReadUInt32(),
					RawProjNum = br.ReadUInt32(),
					
					VoxelSizeX = br.ReadDouble(),
					VoxelSizeY = br.ReadDouble(),
					VoxelSizeZ = br.ReadDouble(),
					
					VolumeOriginX = br.ReadDouble(),
					VolumeOriginY = br.ReadDouble(),
					VolumeOriginZ = br.ReadDouble(),
					
					VolumeIsTransposed =(0 != br.ReadUInt64()),
					MetalThreshold = br.ReadDouble(),
					
					VoxelMaskSize = br.ReadUInt32(),
					PixelMaskSize = br.ReadUInt32(),
					
					FileSize = br.ReadUInt32()
				};

			}
		}

		public class VMEntry
		{
			// beschreibt jeweils Index im Volumen, Wert des Voxels, Anzahl der Projektionen, in denen der Voxel segmentiert wird
			public uint Index { get; private set; }
			public float Value { get; private set; }
			public float Weight { get; private set; }


			public static VMEntry Read(byte[] data) => Read(new BinaryReader(new MemoryStream(data, false)));
			/// <summary>
			/// Each entry is twelve bytes: index, value, weight.
			/// </summary>
			public static VMEntry Read(BinaryReader br)
			{
				return new VMEntry
				{
					Index = br.ReadUInt32(),
					Value = br.ReadSingle(),
					Weight = br.ReadSingle(),
				};
			}
		}

		private VoxelMask()
		{
			Entries = new List<VMEntry>();
		}

		public VMHeader VmHeader { get; set; }
		public List<VMEntry> Entries { get; set; }

		public static VoxelMask Read(byte[] data) => Read(new BinaryReader(new MemoryStream(data, false)));
		public static VoxelMask Read(BinaryReader br)
		{
			VoxelMask voxelMask = new VoxelMask();

			voxelMask.VmHeader = VMHeader.Read(br);
			// Skips four bytes between the header and the entries; without it every entry would be
			// read misaligned.
			br.ReadInt32();

			// The count comes only from the header, so a short file throws EndOfStreamException
			// and trailing data is ignored.
			for (int i = 0; i < voxelMask.VmHeader.VoxelMaskSize; i++)
			{
				VMEntry vmEntry = VMEntry.Read(br);
				voxelMask.Entries.Add(vmEntry);
			}
			return voxelMask;
		}
	}
}
