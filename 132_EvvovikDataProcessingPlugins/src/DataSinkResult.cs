/*
 * Holds a byte array together with a DataObjectResultType value, both stored as given and left
 * publicly settable.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins
{
  public class DataSinkResult
  {
    /// <summary>
    /// Both arguments are assigned without checks, so a null array is kept as null.
    /// </summary>
    public DataSinkResult(byte[] data, DataObjectResultType dort) {
      Data = data;
      Dort = dort;
    }

    public byte[] Data { get; set; }
    public DataObjectResultType Dort { get; set; }
  }
}
