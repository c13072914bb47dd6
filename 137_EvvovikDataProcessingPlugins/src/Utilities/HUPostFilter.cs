using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.RCUCommon;

namespace Evvovik.DataProcessing.Plugins.Utilities
{
    /// <summary>
    /// Processing node to convert reconstruction-values into CT-Hounsfield levels using paraeters from a parameter-file
    /// (Contrary to the key words usued elsewhere, this is made a child class since BasicDPComponent has far more comprehensive support for DataAggregationMode!). Currently ushorts and floats are supported. 
    /// For ushort the result is capped. LUTTING iis also an option
    /// The constant for air is subtracted and the result is represented in positive values. 
    /// The value is written into the ushort-matrix. This conversion results in out-of-bound smaples deleted to 0 and HU values below 0 reaised to 0
    /// </summary>
    [DPComponent(ComponentType = typeof(HUPostFilter), ReqVersion = 1, OverwritesInput = false)]
    public class HUPostFilter : BasicDPComponent<IVolume<ushort>>, IPostFilter
    {
        #region Private Members

        private float _muwater;
        private float _offset;        
        private float _slope;
        #endregion

        #region Public Members

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate, -1, 20000);
            OnInitialized();
        }

        public override void Release()
        {
            base.Release();
            OnReleased();
        }

        #endregion

        #region BasicDPComponent Implementation     

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float> || dataObject is IVolume<ushort>)
            {
#pragma warning disable 4014
                // Not awaited, so the parameters are set asynchronously and the object is reported
                // PROCESSOBJECT before they are ready.
                InitActionAsync(dataObject);
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.UNEXPECTED_WARN;
        }

        protected override bool InitAction(object dataObject)
        {
            // Blocks on the async version so the base class receives a synchronous result.
            return InitActionAsync(dataObject).Result;
        }

#pragma warning restore 4014

        /// <summary>
        /// Reads the recording begin information and derives the HU conversion parameters from the volume area.
        /// </summary>
        protected async Task<bool> InitActionAsync(object dataObject)
        {

            var recordingBegin = await this.GetRecordingBeginV2Async(GetCancellationToken(), 500);
            // Read values from recording Object directly as preliminary substitute for the IDs, which are not yet available!
            // Please note that faulty cadfiles do not have this information
            var attMu = new[] { 0.227f, 0.187f, 0.233f };                                       // mu_w @ 60 kVp     3s, Al    presumably in cm
            var alpha = new[] { 0.5067495f, 0.56804234f, 0.8062583f };                          // COORECTED (9.12.16) for CP invffp grids 3s, Al     matlab_005_06.mat
            var beta = new[] { 0.07292086f, 0.07611583f, 0.02071748f };                         // (see CP_invfpp_HU.xlsx),  presumably in cm^-1
            int volume;
            // Index 0 is 6x6, 1 is 9x9, and every other area, including 5x5, uses index 2.
            switch (recordingBegin.Position.VolumeArea)
            {
                case P2K_EO_FCTID_TYPE.VOLUME_6X6:
                    volume = 0;
                    break;
                case P2K_EO_FCTID_TYPE.VOLUME_9X9:
                    volume = 1;
                    break;
                default:
                    volume = 2;
                    break;
            }

            // Muwater is now in (1/mm) to fit the rest! The attenuation coefficient has to allow for mm-->cm implying 0.1.            
            _muwater = attMu[volume] * alpha[volume] + beta[volume];
            
            /* CONTRARY TO PNG4 FILTER THE PARAMETERS ARE NOT MULTIPLIED BY 10*/
            _slope = alpha[volume];
            _offset = beta[volume];

            return true;
        }

        protected override IVolume<ushort> ProcessDataObjectAction(object dataObject)
        {
            if (dataObject is IVolume<float>)
            {
                Logger.Info("Received IVolume<float> for processing");
                return ProcessVolume((IVolume<float>)dataObject);
            }
            if (dataObject is IVolume<ushort>)
            {
                Logger.Info("Received IVolume<ushort> for processing");
                return ProcessVolume((IVolume<ushort>)dataObject);
            }
            return null;            
        }

        protected override void TaskComplete(IVolume<ushort> huvolume)
        {            
            ForwardDataObject(huvolume);
            OnProgress(1);
        }

        #endregion Ipostfilter Implementation 

        #region Core Function - formerly in the Factory

        /// <summary>
        /// Generic version for conversion of <see cref="IVolume{T}"/> to ushort HU values
        /// </summary>       
        private IVolume<ushort> ProcessVolume<T>(IVolume<T> volIn)
        {
            var volOut = new Volume<ushort>(volIn.VolParameter);
            ImageGenericConverter.CopyMetaData(volIn, volOut);

            var inMaxValue = float.NegativeInfinity;
            var inMinValue = float.PositiveInfinity;
            // A full min/max pass over every slice is needed before conversion so that minHUval
            // can shift all outputs to non-negative values.
            foreach (var inSlice in volIn.GetSlices())
            {
                var min = inSlice.Data.Min();
                var max = inSlice.Data.Max();
                // Convert.ChangeType lets the same code handle both float and ushort voxels.
                inMaxValue = Math.Max(inMaxValue, (float)Convert.ChangeType(max, typeof (float)));
                inMinValue = Math.Min(inMinValue, (float)Convert.ChangeType(min, typeof(float)));
            }

            // Processing continues after the warning; only a NaN minimum is replaced, and a NaN or
            // non-positive maximum passes through unchanged.
            if (inMaxValue <= 0 || float.IsNaN(inMaxValue) || float.IsNaN(inMinValue))
            {
                Logger.Warn(
                    "ProcessVolume: Bad input volume - invalid max/min value: inMaxValue = {0}, inMinValue = {1} using default HU range with clipping",
                    inMaxValue, inMinValue);

                if (float.IsNaN(inMinValue))
                    inMinValue = 0;
            }

            // This is the HU of the smallest input value, rounded. For an input of 0 with 6x6
            // parameters: (0.0729 - 0.1880) / 0.1880 * 1000 ≈ -612.
            var minHUval = (int)((inMinValue * _slope + _offset - _muwater) / _muwater * 1000 + 0.5);

            volOut.VolParameter.WindowCenter = 1;
            volOut.VolParameter.WindowWidth = 3071;
            volOut.VolParameter.LUT = new ConcurrentDictionary<int, int>();

            // Slices are independent, so each is converted on its own worker, with at most 4
            // running at once.
            Parallel.For(0, volIn.VolSizeZ, new ParallelOptions { MaxDegreeOfParallelism = 4 }, (i, loopState) =>
            {
                var inSlice = volIn.GetSlice(i);
                var outSlice = volOut.GetSlice(i);

                outSlice.BitDepth = 16;
                for (var j = 0; j < inSlice.Data.Length; j++)
                {
                    var inValue = inSlice.Data[j];
                    try
                    {
                        // HU = (value * slope + offset - muwater) / muwater * 1000, which puts
                        // water at 0.
                        var hoVal = (((double) Convert.ChangeType(inValue, TypeCode.Double)*_slope + _offset) - _muwater)/
                                    _muwater*1000.0;
                        // Adding |minHUval| moves the volume minimum to about 0. When minHUval is
                        // positive, the shift also adds that amount. Results above 65535 are
                        // capped at 65535 before the cast.
                        outSlice.Data[j] = (ushort) Math.Min(hoVal + Math.Abs(minHUval) + 0.5, ushort.MaxValue);
                    }
                    catch (Exception)
                    {
                        // A failed conversion logs an error, leaves that voxel at its previous
                        // value and lets the loop continue.
                        Logger.Error("Catched Exception for slice {0}, element {1}", i, j);
                    }
                }

                // Every slice gets the same offset, so subtracting it from a stored value gives
                // back HU.
                outSlice.Offset = (ushort) Math.Abs(minHUval);
            });

            var hurSlope = 1.0d;

            // HUOffset is the signed minHUval, while the slice offset and the shift are its
            // absolute value; these agree only when minHUval is not positive.
            var rescaleIntercept = minHUval;

            volOut.SetMetaDataIndex("HUSlope", SetMetaData("HUSlope", hurSlope));
            volOut.SetMetaDataIndex("HUOffset", SetMetaData("HUOffset", rescaleIntercept));

            Logger.Info("Offset : {0} \t HUSlope {1} \t HUOffset {2}", Math.Abs(minHUval), hurSlope, rescaleIntercept);


            return volOut;
        }

        #endregion
    }
}
