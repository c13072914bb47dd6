/*
 * Collects one acquisition's data. The constructor creates the raw image record, both snapshot
 * DTOs and an empty PanPrecalc list. Callers then append corrected raw data and PanPrecalc blobs,
 * and set the processed image through AddProcessedImage, which also fixes the integrity hash.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Evvovik.Acquisition.Common.Defines.Attributes;
using Evvovik.Acquisition.Common.Defines.DTOs.FFP;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver.Common.DTOs;
using Evvovik.Acquisition.SidexisDriver.Common.Utils;

namespace Evvovik.Acquisition.SidexisDriver.Common.Media
{
	public class FFPMedia : MediaBase
	{
		public ImageContainer ProcessedImage;

		public readonly RawImageDTO RawImageDto;

		public SnapshotBasicDTOV2 SnapshotBasicDTOV2;

		public SnapshotBasicDTO SnapshotBasicDTO;

		public List<byte[]> PanPrecalc;

		private string _integrityHash;

		public string IntegrityHash
		{
			get
			{
				return _integrityHash;
			}
			private set
			{
				_integrityHash = value;
			}
		}

		public void AddCorrectedRawData(byte[] blob)
		{
			// This appends to the corrected raw data of the raw image created by the constructor.
			RawImageDto.AddCorrectedRawData(blob);
		}

		public void AddProcessedImage(ImageContainer image)
		{
			// Only the first call gets past this check; once a processed image is set, every later
			// call throws.
			if (ProcessedImage != null)
			{
				throw new InvalidOperationException("AddProcessedImage failed b/c the image is null");
			}
			ProcessedImage = image;
			// The hash input is the pixel bytes decoded as UTF-8 text, the same input CephMedia
			// hashes.
			IntegrityHash = new MD5SidexisUtils().Compute(Encoding.UTF8.GetString(image.PixelData));
		}

		public void AddPanPreCalc(byte[] panPreCalc)
		{
			// Blobs are kept in call order, and a repeated blob is stored again.
			PanPrecalc.Add(panPreCalc);
		}

		public FFPMedia()
		{
			RawImageDto = new RawImageDTO(1L);
			SnapshotBasicDTOV2 = new SnapshotBasicDTOV2();
			SnapshotBasicDTO = new SnapshotBasicDTO();
			PanPrecalc = new List<byte[]>();
		}
	}
}
