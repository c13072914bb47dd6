/*
 * Forwards every projection except those whose Index lies in the inclusive range from
 * FirstImageIndexToRemove to LastImageIndexToRemove, which are logged and dropped. Objects without
 * projection info are omitted.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
  /// <summary>
  /// Data processing component to remove a certain sequence of images.
  /// </summary>
  [DPComponent(ComponentType = typeof(SequenceRemover), ReqVersion = 1, OverwritesInput = false)]
  public class SequenceRemover : BasicDPComponentTQ, ICorrector
  {
    private SequenceRemoverParameter _params;

    public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
    {
      base.Initialize(name, xmlConfig, globalMetaData);
      _params = DeserializeParams<SequenceRemoverParameter>(xmlConfig, true);

      OnInitialized();
    }

    protected override FilterDataObjectResultType FilterDataObject(object dataObject)
    {
      if (dataObject is IProjectionInfo)
      {
        return FilterDataObjectResultType.PROCESSOBJECT;
      }

      return FilterDataObjectResultType.OMIT_OBJECT;      
    }

    protected override void ProcessDataObjectAction(object dataObject)
    {
      var projection = (dataObject as IProjectionInfo);

      // Only when both bounds are negative is filtering skipped. With first -1 and last 5, every
      // index from -1 to 5 is still removed.
      if (_params.FirstImageIndexToRemove < 0 && _params.LastImageIndexToRemove < 0) // no indices given
      { 
        ForwardDataObject(projection);
        return;
      }

      // Bounds are inclusive, so first 10 and last 12 remove 10, 11 and 12. If first is greater
      // than last, nothing is removed.
      if (!(projection.Index >= _params.FirstImageIndexToRemove && projection.Index <= _params.LastImageIndexToRemove))
      {
        ForwardDataObject(projection);
      }
      else
      {
        Logger.Info("Removing projection {0}", projection.Index);
      }
    }
  }
}
