using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Plugins.FFPanRCUInterop;
using Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop;
using Evvovik.DataProcessing.Tools.RCUCommon;
using static Evvovik.DataProcessing.Tools.RCUCommon.CheckPreRequisites;
using BiteBlockPosition = Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop.BiteBlockPosition;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCU
{
    /// <summary>
    /// The FFPanRCU reconstruction (with the RecoParameter of the autofocus parameters), whose final pan image is refocused
    /// patch by patch inside the AF region around the bite block before it is passed on.
    /// </summary>
    [DPComponent
    (
        ComponentType = typeof(FFPanAutofocusRCU),
        ReqVersion = 1,
        OverwritesInput = false,
        AcceptImageStack = true
    )]
    public class FFPanAutofocusRCU : FFPanRCU.FFPanRCU
    {
        private FFPanAutofocusRCUParameter _afParameter;
        private List<IProjectionInfo> _afFrames;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            _afParameter = DeserializeParams<FFPanAutofocusRCUParameter>(xmlConfig);
            _afFrames = new List<IProjectionInfo>();
            base.Initialize(name, XmlHelper<FFPanRCUParameter>.SerializeToXmlElement(_afParameter.RecoParameter), globalMetaData);
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject.IsImageStack())
            {
                CollectStack((dynamic)dataObject);
            }
            else
            {
                CollectFrame((dynamic)dataObject);
            }
            base.ProcessDataObjectAction(dataObject);
        }

        private void CollectStack<T, TSliceType>(IImageStack<T, TSliceType> imageStack)
        {
            for (int i = 0; i < imageStack.SliceCount; i++)
            {
                CollectFrame(imageStack.GetSlice(i) as IPanProjectionImage<T>);
            }
        }

        private void CollectFrame<T>(IPanProjectionImage<T> frame)
        {
            if (frame.FrameTypeSi == FRAME_TYPE.FT_XRAY)
            {
                lock (_afFrames)
                {
                    _afFrames.Add(frame);
                }
            }
        }

        protected override void PassFinalImagesToNextComponents()
        {
            try
            {
                RunAutofocus();
            }
            catch (Exception e)
            {
                // without autofocus the plain reconstruction is passed on
                Logger.Warn("Autofocus failed, passing on the plain reconstruction: {0}", e.Message);
            }
            _afFrames.Clear();
            base.PassFinalImagesToNextComponents();
        }

        private void RunAutofocus()
        {
            // the layers are rebuilt from the frames of one part image
            if (_afFrames.Count < 2 || _afFrames.Any(f => f.PartialImageNumber != _afFrames[0].PartialImageNumber))
            {
                Logger.Info("Autofocus skipped: {0} frames of one part image required", _afFrames.Count);
                return;
            }

            var common = new FFPanRCUCommon { RecordingBeginV2 = this.GetRecordingBeginV2() };
            common.SetProgramType(Logger);
            common.SetJawRegion(Logger);
            var sensorType = common.RecordingBeginV2.Device.SensorType;

            var dia = new DiaphragmLimitedAreaInReconstructedImagePX(new BasicRoi(0, 0, _finalPanImage.Width, _finalPanImage.Height));
            var offset = BiteBlockPosition.GetEstimatedBiteblockOffset(sensorType, common.ProgramType, common.JawRegion, dia);
            var biteBlock = new BiteBlockPosition(dia, offset);
            var afRegion = new AfRegionPx(biteBlock, common.JawRegion, dia, (int)_afParameter.PatchSizeX, (int)_afParameter.PatchSizeY);
            Logger.Debug("AF region {0}", afRegion);

            var frames = _afFrames.OrderBy(f => f.Index).Select(f => (float[])ToFloat((dynamic)f, common)).ToList();
            var first = (IImageInfo)_afFrames[0];
            var layers = new FFPanAutofocusRCUWrapper.FFPanAutofocusRCUWrapper(_afParameter).Autofocus(frames, first.Width, first.Height,
                first.PixelSize.Width, _finalPanImage.Data, _finalPanImage.Width, _finalPanImage.Height, afRegion.Roi);
            Logger.Info("Autofocus layers per patch: {0}", string.Join(",", layers));
        }

        private float[] ToFloat<T>(IPanProjectionImage<T> frame, FFPanRCUCommon common)
        {
            float dcOffset = common.GetDcOffset(frame, Logger);
            return frame.Data.Select(v => Convert.ToSingle(v) - dcOffset).ToArray();
        }
    }
}
