using System;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.SIMHandler;

namespace Evvovik.DataProcessing.Plugins.VolumeCropPostFilter
{
	/// <summary>
	/// Post filter that crops volume data to the reconstructed field of view
	/// </summary>
	[DPComponent(ComponentType = typeof(VolumeCropPostFilter), ReqVersion = 1, OverwritesInput = true)]
	public class VolumeCropPostFilter : BasicDPComponentTQ, IPostFilter
	{
		private VolumeCropPostFilterParameter _params;
		private VolumeCropPostFilterWrapper _wrapper;
		private ProjectionMatrixStorage _matrixStorage;
		private IRoi _roi;

		#region initialization

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);

			_params = DeserializeParams<VolumeCropPostFilterParameter>(xmlConfig, true);

			OnInitialized();
		}

		#endregion

		protected override void FinishAction()
		{
			// The wrapper is released both when processing finishes and when the component is
			// stopped.
			DisposeMembers();
		}

		public override void Stop()
		{
			base.Stop();
			DisposeMembers();
		}

		protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Only float volumes are cropped; every other object is ignored.
			if (dataObject is IVolume<float>)
			{
				return FilterDataObjectResultType.PROCESSOBJECT;
			}
			return FilterDataObjectResultType.FORWARD;
		}

		protected override async Task<bool> InitActionAsync(object dataObject)
		{
			try
			{
				_wrapper = new VolumeCropPostFilterWrapper();

				// load all pmatrices from metadata
				string storageName = "ProjectionMatrixStore";
				// Waits for the projection matrix store and can be cancelled through the
				// component's token.
				_matrixStorage = await GetMetaDataAsync<ProjectionMatrixStorage>(storageName, GetCancellationToken(), 500);

				// load roi
				_roi = GetMetaData<IRoi>("FirstImageROI", -1, null);
				if (_roi == null)
				{
					this.Logger.Warn("could not retrieve FirstImageROI from meta data, not cropping data");
					// Overwrites the configured mode for every later volume, so once the roi is
					// missing all volumes pass through unchanged until the component is
					// initialized again.
					_params.CropMode = VolumeCropMode.CROP_NONE;
				}
			}
			catch (Exception ex)
			{
				Exception usrEx = MiscStaticTools.GetExceptionsWithoutCancellation(ex);
				if (usrEx != null)
				{
					this.OnError(usrEx, LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
				}
				// Initialization fails whether or not an error was reported; cancellation alone is
				// not reported.
				return false;
			}
			
			return true;
		}

		protected override void ProcessDataObjectAction(object dataObject)
		{
			var vol = dataObject as IVolume<float>;
			// CROP_NONE, and any mode without a case here, forwards the volume unchanged.
			switch (_params.CropMode)
			{
				case VolumeCropMode.CROP_CYL:
					CropCylinder(vol);
					break;
				case VolumeCropMode.CROP360_CYL_AND_ROOF:
				case VolumeCropMode.CROP360_ROOF:
					CropCylinderRoof(vol);
					break;
				case VolumeCropMode.CROP_COUNT:
					CropCount(vol);
					break;
                case VolumeCropMode.CROP_MASK:
                    CropMask(vol);
                    break;
            }

			// send image
			ForwardDataObject(vol);
		}
		#region private members

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeMembers();
			}

			base.Dispose(disposing);
		}

		private void DisposeMembers()
		{
			// dispose IDisposable members; set members to null
			MiscStaticTools.SafeDispose(ref _wrapper);
		}

		private void CropCount(IVolume<float> volume)
		{
			// The volume stays locked while the wrapper writes into it and is unlocked even if the
			// wrapper throws.
			using (var lck = volume.Lock())
			{
				_wrapper.CropCount(lck, volume, _matrixStorage.GetMatrices(), _roi, _params.CropPercentage, (float)_params.CropFactor);
			}
		}

		private void CropCylinder(IVolume<float> volume)
		{
			// calculate parameter
			string originalRadiatedWidthKey = "OriginalRadiatedWidth";
			// Falls back to the roi width when no OriginalRadiatedWidth is stored in the metadata.
			int originalRadiatedWidth = GetMetaData<int>(originalRadiatedWidthKey, -1, (int)_roi.Width);

			var rotCenter = this.GetRotationCenter(_matrixStorage, originalRadiatedWidth);

			double radInner, radOuter;
			CalculateFoVRadiusMidePlane(rotCenter, out radOuter, out radInner);

			// increase radius to ensure that the complete roi is covered
			double rad = Math.Max(radOuter, radInner) * (2.0 - _params.CropPercentage);


			using (var lck = volume.Lock())
			{
				_wrapper.CropCylinder(lck, volume, rotCenter, (float)rad, (float)_params.CropFactor);
			}
		}

        /// <summary>
        /// Multiplies the volume with a mask volume that is read from the configured mask file.
        /// If the mask cannot be read, the volume is not modified.
        /// </summary>
        private void CropMask(IVolume<float> volume)
        {
            var meta = new DPMetaDataStorage();
            IVolume<ushort> maskVolume = null;
            try
            {
                // The mask file is read again for every volume that is processed.
                maskVolume = SIMReader.GetVolume<ushort>(_params.MaskFileName, meta);
            }
            catch (Exception ex)
            {
                Logger.Warn("Failed reading mask from file '" + _params.MaskFileName + "'; volumes will not be modified!");
                Logger.Warn(ex.ToString());
                // Leaves the volume unmodified; it is still forwarded by the caller.
                return;
            }
            Logger.Info("Received IVolume<float> for processing");

            foreach (var slice in volume.GetSlices())
            {
                var buffer = slice.DataView;
                for (var y = 0; y < volume.VolSizeY; y++) {
                    for (var x = 0; x < volume.VolSizeX; x++) {
                        // Only indices inside the slice's view window are written; for a view with
                        // Count equal to Width*Height this covers the whole slice.
                        if (y*slice.Width+x < buffer.Count)
                        {
                            var xPos = (volume.Origin[0] + (x + 0.5) * volume.VoxelSizeX);
                            var yPos = (volume.Origin[1] + (y + 0.5) * volume.VoxelSizeY);
                            var zPos = (volume.Origin[2] + (slice.SliceNr + 0.5) * volume.VoxelSizeZ);
                            // Each voxel is scaled by the nearest mask voxel at the same world
                            // position, so mask and volume can differ in size and voxel spacing.
                            // The +0.5 samples the voxel centre; a mask value of 0 blanks the
                            // voxel and 1 keeps it.
                            buffer.Array[buffer.Offset + y*slice.Width+x] *= GetValueAtPosition<ushort>(maskVolume, xPos, yPos, zPos);
                        }
                    }
                }
            }
        }

		private void CropCylinderRoof(IVolume<float> volume)
		{
			// calculate parameter
			double[] rotCenter;
			double radOuter, radInner;
			{
				// calculate rotation center
				rotCenter = _matrixStorage.CalculateCenterOfRotationShiftedDetector();

				// calculate FoV
				CalculateFoVRadiusMidePlane(rotCenter, out radOuter, out radInner);
			}

			// calculate y heights for the lower and upper sides of the roi
			double roi_h_m = 0;
			double roi_h_l = 0;
			// Fills roi_h_m and roi_h_l from the roi's top and bottom rows, using the outer radius
			// and the shifted-detector rotation center.
			_matrixStorage.CalculateHeights(out roi_h_m, out roi_h_l, radOuter, _roi.Y, _roi.Y + _roi.Height, rotCenter);

			using (var lck = volume.Lock())
			{
				// The cosine variant shares this path and differs only in the flag passed last.
				_wrapper.CropCylinderRoof(lck, volume, rotCenter, (float)radOuter, (float)roi_h_l, (float)roi_h_m,
					(float)_params.CropFactor, _params.CropMode == VolumeCropMode.CROP360_ROOF);
			}
		}

		private void CalculateFoVRadiusMidePlane(double[] rotCenter, out double radOuter, out double radInner)
		{
			// extract Ky from pmatrix to calculate the center of rotation back onto the detector
			double[] KRow, QRow, TCol;
			_matrixStorage.GetCalibratedMatrix(0).CalcKRT(out KRow, out QRow, out TCol);

			// calculate focus detector distance, including possible frame padding
			int framePadding = GetMetaData<int>("FramePaddingY", -1, 0);
			// The focus-detector distance is taken from the roi height plus any vertical frame
			// padding, minus the seventh entry of the K row of the first calibrated matrix.
			float focusDetDist = _roi.Height + framePadding - (float)KRow[7];

			// calculate the fov radius in the y = 0 plane
			_matrixStorage.CalculateFoVRadiusMidPlane(out radOuter, out radInner, _roi, rotCenter, focusDetDist);

		}

		/// <summary>
		/// Converts a position into voxel indices (clamped to the volume) and returns the voxel value there.
		/// </summary>
		private TT GetValueAtPosition<TT>(IVolume<TT> vol, double x, double y, double z)
		{
			int X = (int)((x - vol.Origin[0]) / vol.VoxelSizeX);
			int Y = (int)((y - vol.Origin[1]) / vol.VoxelSizeY);
			int Z = (int)((z - vol.Origin[2]) / vol.VoxelSizeZ);
			// value clamping
			X = Math.Min(Math.Max(0, X), vol.VolSizeX - 1);
			Y = Math.Min(Math.Max(0, Y), vol.VolSizeY - 1);
			Z = Math.Min(Math.Max(0, Z), vol.VolSizeZ - 1);
			return vol.At(X, Y, Z);
		}
		#endregion
	}
}
