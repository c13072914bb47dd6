/*
 * Applies cone-beam projection weighting in place to float projection images, which arrive either
 * as image stacks or as single projections. Initialize combines the configured weighting modes
 * into a bit selector for a native wrapper, and InitActionAsync reads projection matrices,
 * rotation center, symmetry axis and detector overlap from metadata and passes them to that
 * wrapper. Stacks are weighted by the wrapper in ProcessImageStack and forwarded at once. Single
 * projections are buffered until FinishAction groups them into stacks of 100, after which the
 * wrapper is disposed.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.WeightingCorrector;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using System.Threading.Tasks;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Plugins.WeightingCorrector
{
	[DPComponent(ComponentType = typeof(WeightingCorrector), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
	public class WeightingCorrector : BasicDPComponentTQ, ICorrector
	{
		private List<IProjectionImage<float>> _buffer;
		private WeightingCorrectorParameter _params;
		private WeightingCorrectorWrapper _wrapper;

		#region Overrides

		public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			base.Initialize(name, xmlConfig, globalMetaData);
			// The deserialized parameters are kept, because InitActionAsync later reads Operation
			// and TransitionZone from them.
			_params = DeserializeParams<WeightingCorrectorParameter>(xmlConfig, true);

			int selector = 0;
			bool wescheHasBeenUsed = false;
			// The selector ORs the mode values together, so each mode has to be a distinct bit
			// flag. Only the first of Parker/Wesarg/Parker-smooth is kept, and later ones
			// are logged and skipped.
			foreach (ConeBeamWeightingMode item in _params.Operation)
			{
				if (item == ConeBeamWeightingMode.WEIGHT_PARKER || item == ConeBeamWeightingMode.WEIGHT_WESARG || item == ConeBeamWeightingMode.WEIGHT_PARKER_SMOOTH)
				{
					if (wescheHasBeenUsed)
					{
						Logger.Warn("Already added one weight of Weight_Parker/Weight_Wesarg, ignoring the other");
						continue;
					}
					wescheHasBeenUsed = true;
				}
				selector |= (int)item;
			}
			// The wrapper receives the combined bits only, so the order of modes in Operation
			// doesn't matter.
			_wrapper = new WeightingCorrectorWrapper(selector);
			// Holds single projections in arrival order until FinishAction groups them.
			_buffer = new List<IProjectionImage<float>>();

			OnInitialized();
		}

		protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Only float images or stacks of float projection images are processed; every other
			// object is omitted.
			return MiscStaticTools.IsImageOrStack<float, IProjectionImage<float>>(dataObject) ? BasicDPComponent.FilterDataObjectResultType.PROCESSOBJECT :
				BasicDPComponent.FilterDataObjectResultType.OMIT_OBJECT;
		}

		protected override void FinishAction()
		{
			// The last stack is kept at 3 or more images where possible. For 250 buffered images
			// there are two full stacks and a last one of 50. For 201 the remainder of 1 drops
			// numStacks to 1, giving one stack of 100 and a last one of 101. For 2 images
			// numStacks is -1, so the loop is skipped and both go into the last stack.
			int numStacks = _buffer.Count / 100;
			if (_buffer.Count % 100 < 3)
			{
				numStacks -= 1;
			}
			for (int stack = 0; stack < numStacks; stack++)
			{
				// Each stack is taken from index 0, and RemoveRange after processing moves the
				// next 100 images to the front.
				var images = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(_buffer.GetRange(0, 100));
				ProcessImageStack(images);
				_buffer.RemoveRange(0, 100);
			}
			// Stacks that came in whole leave no single projections behind.
			if (_buffer.Count > 0)
			{
				var images = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(_buffer);
				ProcessImageStack(images);
			}
			//finish
			MiscStaticTools.SafeDispose(ref _wrapper); //destruct native part
			_buffer = null;
		}

		protected override void ProcessDataObjectAction(object dataObject)
		{
			if (dataObject is IProjectionImage<float>) //collect single projections
			{
				_buffer.Add(dataObject as IProjectionImage<float>);
			}
			else //main function
			{
				// The dynamic cast resolves the stack's runtime generic arguments, so the generic
				// ProcessImageStack can be bound at run time.
				this.ProcessImageStack((dynamic)dataObject);
			}
		}

		private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
		{
			int numSlices = imagestack.SliceCount;
			// Gets one row mask per slice, looked up through the component's metadata accessor.
			int[][,] rowMasks = imagestack.ConsolidateRowMask(GetMetaData<int[,]>);
			//Initialize projection matrix of every image
			IProjectionMatrix[] projectionMatrix = new IProjectionMatrix[numSlices];
			// Matrices are collected in slice order, so entry i of the array belongs to slice i in
			// the wrapper call.
			for (int firstSlice = 0; firstSlice < numSlices; firstSlice++)
			{
				IProjectionImage<float> firstImage = imagestack.GetSlice(firstSlice) as IProjectionImage<float>;
				projectionMatrix[firstSlice] = firstImage.ProjectionMatrix;
			}

			// The lock gives direct pixel access so the wrapper can overwrite the input, and it is
			// released before the stack is forwarded.
			using (var imageAcc = (IPixelAccessor<float>)imagestack.Lock())
			{
				_wrapper.ProcessStack(imageAcc, rowMasks, projectionMatrix);
			}
			base.ForwardDataObject(imagestack);
		}

		protected override async Task<bool> InitActionAsync(object dataObject)
		{
			try
			{
				// The reference image is the object itself if it is a single image, otherwise the
				// first slice of the stack.
				dynamic firstImage = dataObject as IImage<float> ?? MiscStaticTools.ExtractFirstSliceFromStack((dynamic)dataObject);

				var matrixStorage = await this.GetProjectionMatrixStorageAsync(GetCancellationToken()).ConfigureAwait(false);

				if (matrixStorage == null)
				{
					// A requested cancellation throws here and is reported by the catch below;
					// otherwise the missing storage is reported as missing metadata.
					GetCancellationToken().ThrowIfCancellationRequested();
					OnError(new DataProcessingException("ProcessImage: Initialize failed (_matrixStorage is null)"), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_METADATA_MISSING);
					return false;
				}

				string widthKey = "OriginalRadiatedWidth";
				// Falls back to the image's ROI width when no width is stored.
				int originalRadiatedWidth = GetMetaData(widthKey, firstImage.GetMetaDataIndex(widthKey), firstImage.Roi.Width);
				double[] RotationCenter = this.GetRotationCenter(matrixStorage, originalRadiatedWidth);
				int numProjectionMatrices = matrixStorage.GeneratedCount;
				if (numProjectionMatrices < 2)
				{
					Logger.Info("NumMatrices = {0} < 2, special handling required", numProjectionMatrices);
				}
				IProjectionMatrix matrixAt0, matrixAt1, matrixAtmax, matrixAtmax1;
				// The first two and last two matrices are passed on, e.g. indices 0, 1, 358 and
				// 359 for 360 matrices.
				matrixAt0 = matrixStorage.GetMatrix(0);
				matrixAtmax = matrixStorage.GetMatrix(numProjectionMatrices - 1);
				if (numProjectionMatrices == 1)
				{
					// With one matrix the neighbour matrices repeat the single one.
					matrixAt1 = matrixAt0;
					matrixAtmax1 = matrixAtmax;
				}
				else
				{
					matrixAt1 = matrixStorage.GetMatrix(1);
					matrixAtmax1 = matrixStorage.GetMatrix(numProjectionMatrices - 2);
				}

				double midPlaneZPosition = 0;

				float[] symmetryAxis = matrixStorage.GetSymmetryAxis();
				// Overlap width and mid-plane position stay 0 unless shifted-detector weighting is
				// requested.
				float projRawDataDetWeightWidth = 0;
				Logger.Info(string.Format("Symmetry axis: {0},{1},{2}", symmetryAxis[0], symmetryAxis[1], symmetryAxis[2]));
				if (_params.Operation.Contains(ConeBeamWeightingMode.WEIGHT_SHIFTED_DETECTOR))
				{
					string roiKey = "FirstImageROI";
					IRoi imageRoi = GetMetaData(roiKey, firstImage.GetMetaDataIndex(roiKey), firstImage.Roi);
					projRawDataDetWeightWidth = matrixStorage.GetShiftedDetectorOverlap(imageRoi.X, imageRoi.X + imageRoi.Width);
					Logger.Debug("shiftedDetWeightWidth={0}", projRawDataDetWeightWidth);
					if (projRawDataDetWeightWidth <= 0)
					{
						Logger.Warn("shiftedDetWeightWidth<=0 ({0}) not supported by native part --> removing WEIGHT_SHIFTED_DETECTOR operation", projRawDataDetWeightWidth);
						_params.Operation.Remove(ConeBeamWeightingMode.WEIGHT_SHIFTED_DETECTOR);
					}
					midPlaneZPosition = matrixStorage.GetMidPlaneZPosition();
				}
				double[] k = null, r = null, t = null;
				// Only k[7] of this decomposition is used, passed to the wrapper as a float.
				matrixAt0.CalcKRT(out k, out r, out t);

				_wrapper.Initialize(matrixAt0, matrixAt1, matrixAtmax1,
					matrixAtmax, RotationCenter, symmetryAxis,
					midPlaneZPosition, _params.TransitionZone, projRawDataDetWeightWidth, (float)k[7]
					);
			}
			catch (Exception ex)
			{
				// Any failure during setup is reported as an initialization error, and returning
				// false marks the setup as failed.
				OnError(ex, Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
				return false;
			}

			return true;
		}

		#endregion //Overrides
	}
}
