/*
 * Pairs up incoming float volumes and merges each pair into one output volume. Float volumes go to
 * processing and everything else is marked for forwarding. The first volume is held in _volOne and
 * the next in _volTwo. Once both are present, their sizes are checked. In radial mode they may be
 * swapped so the inner volume comes first. A writeable instance of the first volume is then
 * blended with the second, either by distance-dependent weights or by addition, and forwarded.
 * Held volumes are released after blending or when the component finishes.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;

namespace Evvovik.DataProcessing.Plugins.VolumeBlender
{
    /// <summary>
    /// Blends two incoming volumes into one.
    /// </summary>
    [DPComponent(ComponentType = typeof(VolumeBlender), ReqVersion = 1, OverwritesInput = false)]
    public class VolumeBlender : BasicDPComponentTQ, IPostFilter
    {
        /// <summary>
        /// Will be invoked by CT core when the VolumeBlender is initialized.
        /// </summary>
        /// <param name="name">The name of the component.</param>
        /// <param name="xmlConfig">Configuration xmlElement.</param>
        /// <param name="globalMetaData">The global meta data.</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            try
            {
                // Parameters come from the XML configuration; a deserialization failure falls back
                // to default parameters instead of aborting initialization.
                _parameter = XmlHelper<VolumeBlenderParameter>.DeserializeFromXml(xmlConfig);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Warn(@"Error during parameter deserialization VolumeBlender: ""{0}"" Using default.", ex);
                _parameter = new VolumeBlenderParameter();
            }

            // Both slots start empty, so the next two volumes received form the first pair.
            _volOne = null;
            _volTwo = null;

            OnInitialized();
        }

        /// <summary>
        /// Filters the type of the data object.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        /// <returns></returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float>) return FilterDataObjectResultType.PROCESSOBJECT;
            return FilterDataObjectResultType.FORWARD;
        }
        
        /// <summary>
        /// Processes the data object action.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            var vol = dataObject as IVolume<float>;
            // An empty first slot is always filled first; any volume arriving while it is occupied
            // goes into the second slot.
            if (_volOne == null)
            {
                _volOne = vol;
            }
            else
            {
                _volTwo = vol;
            }

            if (_volOne != null && _volTwo != null)
            {
                Logger.Info("Blending volumes ...");

                // Slice count and all three volume dimensions must agree; otherwise both volumes
                // stay held and nothing is forwarded.
                if (_volOne.SliceCount != _volTwo.SliceCount ||
                    _volOne.VolSizeX != _volTwo.VolSizeX || _volOne.VolSizeY != _volTwo.VolSizeY || _volOne.VolSizeZ != _volTwo.VolSizeZ)
                {
                    Logger.Error("volume size do not match {0}x{1}x{2} vs. {3}x{4}x{5}",
                        _volOne.VolSizeX, _volOne.VolSizeY, _volOne.VolSizeZ, _volTwo.VolSizeX, _volTwo.VolSizeY, _volTwo.VolSizeZ);
                    return;
                }

                // radial blending assumes that the inner volume arrives as first input 
                // (or sorted "reversively" by meta information)
                if (_parameter.OperationMode == VolumeBlenderOperationMode.RadialBlending)
                {
                    // The InnerVolume flag is looked up at the index found on the first volume; if
                    // it is absent or false, the volumes are swapped so the other one is treated
                    // as inner.
                    int index = _volOne.GetMetaDataIndex("InnerVolume");
                    bool isInnerVol = false;
                    if (index >= 0)
                    {
                        isInnerVol = GetMetaData<bool>("InnerVolume", index, false);
                    }
                    if (!isInnerVol)
                    {
                        var tmp = _volOne;
                        _volOne = _volTwo;
                        _volTwo = tmp;
                    }
                }

                // The result is written into this writeable instance, and the original first
                // volume is released right away.
                var volInner = (_volOne.GetWriteableInstance() as IVolume<float>);
                _volOne.Release(nameof(ProcessDataObjectAction));

                // A mode not listed here forwards volInner without blending.
                switch (_parameter.OperationMode)
                {
                    case VolumeBlenderOperationMode.RadialBlending:
                        RadialBlending(volInner, _volTwo);
                        break;
                    case VolumeBlenderOperationMode.Addition:
                        AddVolumes(volInner, _volTwo);
                        break;
                }

                // After forwarding, the second volume is released and both slots are cleared so
                // the next two volumes form a new pair.
                ForwardDataObject(volInner);
                _volOne = null;
                _volTwo.Release(nameof(ProcessDataObjectAction));
                _volTwo = null;
            }
        }

        protected override void FinishAction()
        {
            // Releases any volume still waiting for a partner when processing ends.
            _volOne?.Release(nameof(FinishAction));
            _volTwo?.Release(nameof(FinishAction));
            base.FinishAction();
        }

        private void RadialBlending(IVolume<float> volInner, IVolume<float> volOuter)
        {
            if (volInner == null || volOuter == null)
            {
                Logger.Warn("volInner or volOuter is null, no two volumes received.");
                return;
            }

            // Center and Width are radii in millimetres, as the debug output shows; NaN in either
            // one triggers the fallback below.
            float c = _parameter.Center;
            float w = _parameter.Width;
            if (float.IsNaN(c) || float.IsNaN(w))
            {
                Logger.Warn($"One or more of {nameof(_parameter.Center)}, {nameof(_parameter.Width)} is NaN; calculating blending parameters from radius of 200 percent volume ");
                double r1 = 0.0, r2 = 0.0;
                var roi = GetMetaData("FirstImageROI", -1) as BasicRoi;
                var pmStore = GetMetaData("ProjectionMatrixStore", -1) as ProjectionMatrixStorage;
                pmStore.CalculateFoVRadiusMidPlane(out r1, out r2, roi);
                Logger.Debug("radius 200 percent: {0}mm", r2.ToString());
                w = (float)r2;
                // For example, r2 = 100 mm gives width 100 and center 150, so the inner volume is
                // used fully up to 100 mm and the outer volume fully beyond 200 mm.
                c = (float)(r2 + 0.5f * r2);
            }
            Logger.Debug("width={0}mm, center={1}mm", w.ToString(), c.ToString());

            // Weights are computed once from slice 0 and reused for every slice, so all slices are
            // expected to share its width and height.
            IVolumeSlice<float> sliceInner = volInner.GetSlice(0);
            float[] innerData = sliceInner.Data;
            float[] weights = new float[innerData.Length];

            // Integer division places the center pixel; a 512-wide slice gives icx = 256.
            int icx = sliceInner.Width / 2;
            int icy = sliceInner.Height / 2;
            int idx = 0;

            float px = volInner.VoxelSizeX;
            float py = volInner.VoxelSizeY;
            Logger.Debug("slice: px={0}, py={1}", px.ToString(), py.ToString());
            for (int y = 0; y < sliceInner.Height; y++)
            {
                for (int x = 0; x < sliceInner.Width; x++)
                {
                    float rx = px * (x - icx);
                    float ry = py * (y - icy);
                    // Pixel offsets are scaled by voxel size to get a physical radius, which
                    // getWeight maps to a weight between 0 and 1.
                    weights[idx] = (float)getWeight(Math.Sqrt((double)rx * rx + (double)ry * ry), c, w);
                    idx += 1;
                }
            }

            for (int si = 0; si < volInner.SliceCount; si++)
            {
                IVolumeSlice<float> sInner = volInner.GetSlice(si);
                IVolumeSlice<float> sOuter = volOuter.GetSlice(si);
                var sInnerData = sInner.Data;
                var sOuterData = sOuter.Data;
                for (int ind = 0; ind < sInner.Width * sInner.Height; ind++)
                {
                    // The result is weight times inner plus one minus weight times outer, so
                    // weight 1 keeps the inner voxel and weight 0 takes the outer voxel.
                    sInnerData[ind] = weights[ind] * sInner.Data[ind]
                        + (1.0f - weights[ind]) * sOuterData[ind];
                }
            }
        }

        private void AddVolumes(IVolume<float> volSrcDest, IVolume<float> volAdd)
        {
            Logger.Debug("AddVolumes called");
            // Both volumes stay locked while the wrapper adds the second into the first, and the
            // wrapper is disposed before the locks are released.
            using (var lockDest = volSrcDest.Lock())
            {
                using (var lockAdd = volAdd.Lock())
                {
                    var wrapper = new VolumeBlenderWrapper();
                    wrapper.Add(lockDest, lockAdd);
                    MiscStaticTools.SafeDispose(ref wrapper);
                }
            }
        }

        /// <summary>
        /// Gives a linear ramp from 1 at center minus half width down to 0 at center plus half
        /// width; with center 150 and width 100, r = 125 gives (200 - 125) / 100 = 0.75.
        /// </summary>
        private double getWeight(double r, double center, double width)
        {
            double head = center - width / 2;
            double tail = center + width / 2;
            if (r < head) return 1.0;
            if (r > tail) return 0.0;
            return (tail - r) / width;
        }

        /// <summary>
        /// These hold the pending pair between calls to ProcessDataObjectAction; both are null when
        /// no volume is waiting.
        /// </summary>
        private IVolume<float> _volOne;
        private IVolume<float> _volTwo;
        private VolumeBlenderParameter _parameter;
    }
}
