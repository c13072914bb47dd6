/*
 * InitActionAsync loads recording metadata, which is later used for the device serial number. Only
 * float and ushort volumes are processed, and FilterDataObject passes everything else straight on.
 * ProcessVolume finds the region with DetectDINKernelRoi and logs its edges. When an output path
 * is set, it also appends one tab-separated line per volume.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;
using Evvovik.DataProcessing.Tools.Translation;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// Finds the DIN kernel region in incoming volumes and forwards it; the volume itself is not
    /// forwarded but released.
    /// </summary>
    [DPComponent(ReqVersion = 1, ComponentType = typeof(EdgeDetector), OverwritesInput = false)]
    public class EdgeDetector : BasicDPComponentTQ, IExtractor
    {
        private EdgeDetectorParams _params;
        private Evvovik.Acquisition.Common.Defines.RecordingBeginV2 _recordingBeginV2;

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate, -1, 20000);
            // When no parameters are obtained, defaults with a null OutPath are used, which turns
            // the file output off.
            _params = DeserializeParams<EdgeDetectorParams>(xmlConfig, false);
            if (_params == null)
            {
                _params = new EdgeDetectorParams();
                Logger.Warn("Using default parameter, no special output file will be generated");
            }

            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float> || dataObject is IVolume<ushort>)
                return FilterDataObjectResultType.PROCESSOBJECT;
            return FilterDataObjectResultType.FORWARD;
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            // Kept so that ProcessVolume can write the device serial number.
            _recordingBeginV2 = await this.GetRecordingBeginV2Async(GetCancellationToken(), 500);
            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IVolume<float>)
            {
                Logger.Info("Received IVolume<float> for processing");
                ProcessVolume((IVolume<float>)dataObject);
            }
            else if (dataObject is IVolume<ushort>)
            {
                Logger.Info("Received IVolume<ushort> for processing");
                ProcessVolume((IVolume<ushort>)dataObject);
            }
        }

        private void ProcessVolume<T>(IVolume<T> volIn)
        {
            var kernelRoi = VolumeExtension.DetectDINKernelRoi(volIn);


            // Right and bottom are start plus size; X 10 with Width 30 logs left 10 and right 40.
            Logger.Info("DIN Kernel found at left:{0} \t right:{1} \t top:{2} \t bottom:{3}", kernelRoi.X,
                kernelRoi.X + kernelRoi.Width, kernelRoi.Y, kernelRoi.Y + kernelRoi.Height);
            Logger.Info("Defined Roi: {0}", kernelRoi.ToString());



            // Write to output file if defined
            if (!string.IsNullOrEmpty(_params.OutPath))
            {
                // AppendText creates the file if it is absent and otherwise adds to it, so lines
                // from repeated runs accumulate.
                using (var sw = File.AppendText(_params.OutPath))
                {
                    // Converts the left edge to a position relative to the volume origin: origin
                    // 5.0, X 10 and voxel size 0.2 give 5.0 + 10 * 0.2 = 7.0.
                    var kernelMmX = volIn.Origin[0] + kernelRoi.X * volIn.VoxelSizeX;
                    // The Y axis is flipped by measuring from VolSizeY: VolSizeY 100, Y 20, voxel
                    // size 0.2 and origin 0 give 80 * 0.2 = 16.0.
                    var kernelMmY = volIn.Origin[1] + (volIn.VolSizeY - kernelRoi.Y) * volIn.VoxelSizeY;
                    // Columns are serial number, left, right, top, bottom, then the two converted
                    // positions.
                    sw.WriteLine("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}", _recordingBeginV2.Device.DeviceSerialNo, kernelRoi.X, kernelRoi.X + kernelRoi.Width, kernelRoi.Y, kernelRoi.Y + kernelRoi.Height, kernelMmX, kernelMmY);
                }
            }

            //forward kernel roi
            ForwardDataObject(kernelRoi);
            // The volume is released only after the file write, because the position arithmetic
            // above reads its geometry.
            volIn.Release("ProcessVolume");
        }
    }
}
