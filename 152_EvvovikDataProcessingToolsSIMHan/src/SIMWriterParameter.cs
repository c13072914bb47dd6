/*
 * Holds the settings SIMWriter reads on each store call: storage mode, frames per package and
 * whether floats are written as half floats.
 */
using Evvovik.Acquisition.Common.Defines.Media;
using System;

namespace Evvovik.DataProcessing.Tools.SIMHandler
{
	public partial class SIMWriter
	{
		[Serializable]
		public class SIMWriterParameter
		{
			private int _frameCount;
			private ImageStorageMode _storageMode;
			private bool _use16BitFloat;

			/// <summary>
			/// Defaults: half floats, single-frame mode, one frame per file.
			/// </summary>
			public SIMWriterParameter()
			{
				_use16BitFloat = true;
				_storageMode = ImageStorageMode.SINGLEFRAME;
				_frameCount = 1;
			}

			/// <exception cref = "ArgumentException">DICOMDIR Mode not allowed</exception>
			public ImageStorageMode StorageMode
			{
				get { return _storageMode; }
				set
				{
					// Rejecting DICOMDIR here keeps it from reaching the writer's mode switch.
					if (value == ImageStorageMode.DICOMDIR)
						throw new ArgumentException("DICOMDIR Mode not allowed for SIM Format Storage");

					_storageMode = value;
				}
			}

			public bool Use16BitFloat
			{
				get { return _use16BitFloat; }
				set { _use16BitFloat = value; }
			}

			public int FrameCount
			{
				get { return _frameCount; }
				set { _frameCount = value; }
			}
		}
	}
}
