/*
 * Shrinks images by combining each BinningX by BinningY block of input pixels into one output
 * pixel, using the mean, median, minimum or maximum chosen in the parameters. Single images and
 * image stacks are both accepted, and stacks are rebinned slice by slice. InitAction divides the
 * frame padding metadata by the binning factors and stores the resulting metadata indices, which
 * Rebin attaches to every result. For free-run recordings InitAction also scales the stored
 * projection matrix. Rebin rescales the region of interest, pixel size and row mask to fit the
 * smaller image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.Utilities.Wrapper;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
  [DPComponent(ComponentType = typeof(RebinningCorrector), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = true)]
  public class RebinningCorrector : BasicDPComponentTQ, ICorrector
  {
    private RebinningCorrectorParameter _params;

    /// <summary>
    /// Metadata indices of the divided frame padding values. InitAction sets them, and Rebin
    /// attaches them to each output image.
    /// </summary>
    private int _offsetXIdx;
    private int _offsetYIdx;

    public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
    {
      base.Initialize(name, xmlConfig, globalMetaData);
      _params = DeserializeParams<RebinningCorrectorParameter>(xmlConfig, true);
      OnInitialized();
    }

    protected override FilterDataObjectResultType FilterDataObject(object dataObject)
    {
      // Stacks pass without further checks. Other objects must implement both IImageInfo and
      // IImage<T>, because ProcessImage is bound dynamically against IImage<T>.
      if (dataObject.IsImageStack())
      {
        return FilterDataObjectResultType.PROCESSOBJECT;
      }

      if (!(dataObject is IImageInfo))
      {
        return FilterDataObjectResultType.OMIT_OBJECT;
      }

      // "IImage`1" is the reflection name of the generic IImage<T>, so an image of any pixel type
      // passes this check.
      if (dataObject.GetType().GetInterface("IImage`1") == null)
      {
        Logger.Warn("Not an IImage<T>, dropping input");

        return FilterDataObjectResultType.OMIT_OBJECT;
      }

      return FilterDataObjectResultType.PROCESSOBJECT;
    }

    protected override bool InitAction(object dataObject)
    {
      IImageInfo inputObj;
      if (dataObject.IsImageStack())
      {
        // For a stack, the padding metadata is read from its first slice.
        inputObj = MiscStaticTools.ExtractFirstSliceFromStack((dynamic) dataObject);
      }
      else
      {
        inputObj = dataObject as IImageInfo;
      }
      var farmePaddingX = GetMetaData<int>("FramePaddingX", inputObj.GetMetaDataIndex("FramePaddingX"));
      var farmePaddingY = GetMetaData<int>("FramePaddingY", inputObj.GetMetaDataIndex("FramePaddingY"));

      // Integer division truncates, so a padding of 5 with binning 2 becomes 2.
      farmePaddingX /= _params.BinningX;
      farmePaddingY /= _params.BinningY;

      _offsetXIdx = SetMetaData("FramePaddingX", farmePaddingX);
      _offsetYIdx = SetMetaData("FramePaddingY", farmePaddingY);

      var begin = this.GetRecordingBeginV2();
      if (begin?.Image.RecordingKind == RecordingKindV2.FREERUN_XPERT)
      {
        // Result blocks until the asynchronous lookup finishes. The matrix is scaled here once,
        // not per image, with zero translation and scale 1/Binning, for example 0.5 for binning 2.
        var matrix = this.GetProjectionMatrixStorageAsync(GetCancellationToken()).Result;
        if (matrix != null)
        {
          float sx = 1.0f / _params.BinningX;
          float sy = 1.0f / _params.BinningY;

          matrix.TranslateAndScale(0, 0, sx, sy);
        }
      }

      return true;
    }

    protected override void ProcessDataObjectAction(object dataObject)
    {
      if (dataObject.IsImageStack())
      {
        // The dynamic argument lets runtime binding infer the generic type arguments from the
        // object's actual type.
        ProcessImageStack((dynamic) dataObject);
      }
      else
      {
        ProcessImage((dynamic) dataObject);
      }
    }

    /// <summary>
    /// Every slice goes through Rebin, even when both binning factors are 1, and the slices get no
    /// Factor scaling. The stack is released after the new stack is forwarded.
    /// </summary>
    private bool ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
    {
      var slices = new List<TSliceType>();
      foreach (var imageSlice in imageStack.GetSlices())
      {
        var imageSliceRebinned = Rebin((dynamic) imageSlice);
        slices.Add(imageSliceRebinned);
      }
      var result = imageStack.Create(slices, false);
      ForwardDataObject(result);
      imageStack.Release("ProcessImageStack");
      return true;
    }

    private bool ProcessImage<T>(IImage<T> inputImage)
    {
      // With binning 1 in both directions, the image is forwarded unchanged and Factor is not
      // applied.
      if (_params.BinningX == 1 && _params.BinningY == 1)
      {
        ForwardDataObject(inputImage);
        return true;
      }

      var result = Rebin(inputImage);
      inputImage.Release("ProcessImage");

      // Factor scaling applies only to float and ushort pixels. Images of other pixel types are
      // forwarded unscaled.
      if (typeof(T) == typeof(float))
      {
        ((IImage<float>) result).Scale(_params.Factor);
      }
      if (typeof(T) == typeof(ushort))
      {
        ((IImage<ushort>)result).Scale(_params.Factor);
      }

      ForwardDataObject(result);

      return true;
    }

    private T GetMax<T>(T[] data)
    {
      // get max for T
      return data.Max();
    }

    /// <summary>
    /// Generic T cannot be summed directly, so the typed helpers do the work. Any other pixel type
    /// falls back to the median, and the warning is logged once for every output pixel.
    /// </summary>
    private T GetMean<T>(T[] data)
    {
      // get mean for T
      if (typeof(T) == typeof(float))
      {
        return (T) (dynamic) GetMeanFloat((float[]) (dynamic) data);
      }
      if (typeof(T) == typeof(ushort))
      {
        // The float mean is converted back to ushort by truncation, so a mean of 2.75 becomes 2.
        return (T) (dynamic) GetMeanUShort((ushort[]) (dynamic) data);
      }
      Logger.Warn("No ushort/float image, Mean not applicable, returning Median instead");
      return GetMedian(data);
    }

    /// <summary>
    /// The sum is kept in float. An empty array gives 0/0, which is NaN.
    /// </summary>
    private float GetMeanFloat(float[] data)
    {
      float sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        sum += data[i];
      }
      sum /= data.Length;
      return sum;
    }

    private float GetMeanUShort(ushort[] data)
    {
      float sum = 0;
      for (int i = 0; i < data.Length; i++)
      {
        sum += data[i];
      }
      sum /= data.Length;
      return sum;
    }

    /// <summary>
    /// Sorts the block array in place. For an even count it takes the upper middle value, so the
    /// sorted block {1,3,5,7} gives index 2, which is 5.
    /// </summary>
    private T GetMedian<T>(T[] data)
    {
      Array.Sort(data);

      return data[data.Length / 2];
    }

    private T GetMin<T>(T[] data)
    {
      // get min for T
      return data.Min();
    }

    /// <summary>
    /// Allocates a smaller image with the same pixel type and fills each output pixel from one
    /// input block. The copied metadata is then overridden with the scaled row mask, projection
    /// matrix and padding indices.
    /// </summary>
    private IImage<T> Rebin<T>(IImage<T> input)
    {
      // ReSharper disable once RedundantTypeArgumentsOfMethod
      var result = input.ConvertImageShallow<T, T>();

      float xscale = 1.0f/_params.BinningX;
      float yscale = 1.0f/_params.BinningY;

      // Sizes are truncated: width 101 with binning 2 gives 50, and the last input column is never
      // read.
      result.Width = (int) (input.Width*xscale);
      result.Height = (int) (input.Height*yscale);

      result.Allocate();
      // Metadata is copied before the row mask and padding indices below replace the copied
      // entries.
      input.CopyMetaData(result);

      var rowMaskIndex = input.GetMetaDataIndex("RowMask");
      var rowMask = GetMetaData("RowMask", rowMaskIndex, (int[,]) null);
      int[,] resultMask = null;

      // Start is rounded and size is floored minus one. For example, X=3 and Width=100 with
      // binning 2 give X=(int)(1.5+0.5)=2 and Width=50-1=49.
      result.Roi = new BasicRoi(
          (int) (((input.Roi.X*xscale) + 0.5f)),
          (int) (((input.Roi.Y*yscale) + 0.5f)), 
          (int) Math.Floor((((input.Roi.Width*xscale)))) - 1,
          (int) Math.Floor((((input.Roi.Height*yscale)))) - 1);

      result.PixelSize = new PixelSize(
          (input.PixelSize.Width*_params.BinningX),
          (input.PixelSize.Height*_params.BinningY));

      T[] inData = input.Data;
      T[] outData = result.Data;

      for (int y = 0; y < result.Height; y++)
      {
        for (int x = 0; x < result.Width; x++)
        {
          // The block's top-left corner is input row y*BinningY, column x*BinningX, and input rows
          // are input.Width pixels apart.
          var casel = inData.ExtractEnvironmentTopLeft(y*_params.BinningY, x*_params.BinningX, input.Width, _params.BinningX, _params.BinningY);

          switch (_params.Mode)
          {
            case CombinationMode.Mean:
              outData[y*result.Width + x] = GetMean(casel);
              break;
            case CombinationMode.Median:
              outData[y*result.Width + x] = GetMedian(casel);
              break;
            case CombinationMode.Min:
              outData[y*result.Width + x] = GetMin(casel);
              break;
            case CombinationMode.Max:
              outData[y * result.Width + x] = GetMax(casel);
              break;
            // An unknown mode combines the block by its mean.
            default:
              outData[y*result.Width + x] = GetMean(casel);
              break;
          }
        }

        // The row mask is read at the block's first input row y*BinningY;
        // columns are scaled like the region, start rounded and end floored minus one.
        if (rowMask != null)
        {
          if (resultMask == null)
          {
            // Allocated only when the input carries a row mask. It holds one start/end column pair
            // for each output row.
            resultMask = new int[result.Height, 2];
          }

          // With binning 2, a start of 3 becomes 2 and an end of 100 becomes 49.
          resultMask[y, 0] = (int) ((rowMask[y*_params.BinningY, 0]*xscale) + 0.5);
          resultMask[y, 1] = (int) Math.Floor((rowMask[y*_params.BinningY, 1]*(xscale))) - 1;
        }
      }

      if (resultMask != null)
      {
        // The new mask is stored in component metadata, and the index of that entry is attached to
        // the result.
        int indexForResultingMask = SetMetaData("RowMask", resultMask);
        result.SetMetaDataIndex("RowMask", indexForResultingMask);
      }

      if (result is IProjectionInfo projectedImage)
      {
        projectedImage.ProjectionMatrix = ((IProjectionInfo)input)?.ProjectionMatrix;
      }

      // These replace the padding indices copied from the input with the divided values stored by
      // InitAction.
      result.SetMetaDataIndex("FramePaddingX", _offsetXIdx);
      result.SetMetaDataIndex("FramePaddingY", _offsetYIdx); 

      return result;
    }
  }
}
