/*
 * Pairs an incoming float volume with a voxel mask, in either arrival order, and runs metal
 * reinsertion on the volume once both are held. The mask data is then attached to the volume as
 * metadata and the volume is forwarded. Both fields are cleared afterwards, and a counter records
 * how many pairs were processed. At finish, that counter is checked against one.
 */
using System.Diagnostics;
using System.Threading;
using System.Xml.Linq;

using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.Common;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsertWrapper;


namespace Evvovik.DataProcessing.Plugins.MetalArtifactReduction.MetalReinsert
{
    [DPComponent(ComponentType = typeof(MetalReinsert), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = false)]
    public class MetalReinsert : BasicDPComponentTQ, ICorrector
	{
		VoxelMaskData _voxelMaskData;
		IVolume<float> _volume;
		/// <summary>
		/// Counts completed volume and mask pairs; FinishAction warns unless it ends at exactly
		/// one.
		/// </summary>
		int _counter;


		#region BasicDPComponent implementation

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
		{
			// State is reset before base initialization so a reused component starts without a
			// leftover volume or mask.
			_voxelMaskData = null;
			_volume = null;
			_counter = 0;

			base.Initialize(name, xmlConfig, globalMetaData);

			OnInitialized();
		}

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
		{
			// Only these two types reach ProcessDataObjectAction; anything else is omitted.
			if ((dataObject is IVolume<float>) || 
			    (dataObject is VoxelMaskData))
				return FilterDataObjectResultType.PROCESSOBJECT;
			
			return FilterDataObjectResultType.OMIT_OBJECT;
		}

        protected override void ProcessDataObjectAction(object dataObject)
		{
			if (dataObject is IVolume<float>)
            {
                // A second volume arriving before any mask replaces the first, which is then never
                // forwarded.
                Interlocked.Exchange(ref _volume, dataObject as IVolume<float>);
                Logger.Info("Received volume");
            }
			else
				if (dataObject is VoxelMaskData)
            {
                Interlocked.Exchange(ref _voxelMaskData, dataObject as VoxelMaskData);
                Logger.Info("Received VoxelMask");
            }
				
			// Work starts only once both halves are held, whichever came first.
			if ((_volume != null) && 
			    (_voxelMaskData != null))
			{
				// process pixel data
				using (var accessor = _volume.Lock())
				{
					MetalReinsertWrapper.MetalReinsertWrapper.ReInsertMetal(accessor, _volume, _voxelMaskData);
				}
				
				// add _voxelMaskData as meta data in case clients are interested
				if (_voxelMaskData.Data != null)
				{
					const string voxelmaskMetaDataName = "MAR_Voxelmask";
					var voxelmaskMetaDataIndex = SetMetaData(voxelmaskMetaDataName, _voxelMaskData.Data, false);
					
					// set meta data index for voxelmask in the volume
					_volume.SetMetaDataIndex(voxelmaskMetaDataName, voxelmaskMetaDataIndex);
					
					Logger.Debug("Voxelmask index: {0}", voxelmaskMetaDataIndex);
				}

                Interlocked.Increment(ref _counter);

				// pass on
				ForwardDataObject(_volume);
				
				// Clearing both makes the next run wait for a fresh volume and mask.
				_volume = null;
				_voxelMaskData = null;
			}
		}

        protected override void FinishAction()
        {
            // Zero pairs and two or more pairs both trigger the warning.
            if (_counter != 1)
            {
                OnError(new DataProcessingException("Could not complete metal reinsertion"), LogLevel.WARN, GetTranslator().GENERAL_INTERNALERROR);
            }
        }

		#endregion

    }
}
