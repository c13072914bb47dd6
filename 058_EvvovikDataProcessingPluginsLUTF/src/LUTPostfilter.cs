/*
 * Converts float and ushort volumes into new ushort volumes through a lookup table held by
 * LUTBase. Initialize reads LUTFilterParameter from the XML, reports LimitedNormalize as an error,
 * builds the table and signals readiness, and FinishAction releases the table. FilterDataObject
 * admits only float and ushort volumes to ProcessDataObjectAction, which calls ProcessVolume and
 * forwards either the new volume or, when that returns null, the input. In NormalizeOnly mode
 * ProcessVolume first writes the volume's min and max into the shared parameter, then maps every
 * slice in parallel and records the clip settings as metadata.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;

namespace Evvovik.DataProcessing.Plugins.LUTFilter
{
    /// <summary>
    /// OverwritesInput is false because the result is a newly allocated volume and the input is
    /// released instead of reused.
    /// </summary>
    [DPComponent(ComponentType = typeof(LUTPostfilter), ReqVersion = 1, OverwritesInput = false)]
    public class LUTPostfilter : BasicDPComponentTQ,
      IPostFilter
    {
        /// <summary>
        /// The table and its Parameter are shared by all parallel slice workers and by
        /// FindMinMaxValue, which writes normalization bounds into it.
        /// </summary>
        LUTBase _lutBase = new LUTBase();

        public override void Initialize(string name, XElement xmlConfig, Tools.DPMetaDataStorage.DPMetaDataStorage globalMetaDataDelegate)
        {
            base.Initialize(name, xmlConfig, globalMetaDataDelegate);

            LUTFilterParameter config = DeserializeParams<LUTFilterParameter>(xmlConfig, true);
            if (config.LUTMode == LUTFilterParameter.LUTModeEnum.LimitedNormalize)
            {
                // LimitedNormalize ist nicht möglich
                ArgumentOutOfRangeException exp = new ArgumentOutOfRangeException("LUTPostFilter parameter LUTMode", config.LUTMode, "Mode not supported in LUTPostfilter: LimitedNormalize");
                // LimitedNormalize is reported as an initialization error.
                OnError(exp, Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INITIALIZATION);
            }

            // The table is built before OnInitialized so that processing never starts without it.
            _lutBase.InitializeLut(config);
            OnInitialized();
        }

        protected override void FinishAction()
        {
            _lutBase.Release();
        }

        /// <summary>
        /// Any object that is not a float or ushort volume is omitted here and never reaches
        /// ProcessDataObjectAction.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float> || dataObject is IVolume<ushort>)
                return FilterDataObjectResultType.PROCESSOBJECT;
            else
                return FilterDataObjectResultType.OMIT_OBJECT;

        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            IVolume<ushort> newVolume;
            switch (dataObject) 
            {
                case IVolume<float> volF:
                    newVolume = ProcessVolume(volF);
                    break;
                case IVolume<ushort> volU:
                    newVolume = ProcessVolume(volU);
                    break;
                default:
                    Logger.Warn("Unexpexted Datatype, forwarding input data");
                    newVolume = null;
                    break;
            }
            
            // A null result, from the default case or from an orientation mismatch in
            // ProcessVolume, forwards the input unchanged.
            if (newVolume == null)
                ForwardDataObject(dataObject);
            else 
                ForwardDataObject(newVolume);
        }

        IVolume<ushort> ProcessVolume<T>(IVolume<T> volIn)
        {
            // Reading slice 0 requires at least one slice; the loop then compares every later
            // slice against it and returns null on the first mismatch.
            VolumeSliceOrientation orientation = volIn.GetSlice(0).Orientation;
            for (int i = 1; i < volIn.VolSizeZ; i++)
            { // look if all slices have the same orientation
                if (volIn.GetSlice(i).Orientation != orientation)
                {
                    OnError(new DataProcessingException("All slices in volume must have the same orientation"), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
                    return null;
                }
            }

            // if normalize mode find out maximum value of input volume
            if (_lutBase.Parameter.LUTMode == LUTFilterParameter.LUTModeEnum.NormalizeOnly)
                FindMinMaxValue(volIn);

            // Create volume with identical parameter as input
            Volume<ushort> volOut = new Volume<ushort>(volIn.VolParameter);
            // Metadata is copied before the LUT entries are added below, so those entries sit
            // alongside the input's metadata.
            ImageGenericConverter.CopyMetaData(volIn, volOut);

            Logger.Debug("Starting Parallel For", Base.Definitions.LogLevel.DEBUG);

            if (volIn is IVolume<float> volinT)
            {
                // Each iteration reads input slice i and writes only output slice i, so workers
                // never write the same data; at most four run at once.
                System.Threading.Tasks.Parallel.For(0, volIn.VolSizeZ, new ParallelOptions() {MaxDegreeOfParallelism = 4}, (i, loopState) =>
                {
                    ArraySegment<float> dataIn = volinT.GetSlice(i).DataView;
                    var volSliceOut = volOut.GetSlice(i);
                    // The bit depth is set per output slice from the configured parameter, not
                    // from the input.
                    volSliceOut.BitDepth = _lutBase.Parameter.BitDepth;
                    ArraySegment<ushort> dataOut = volSliceOut.DataView;
                    _lutBase.LutLookup(dataIn, dataOut, float.MinValue);
                });
            }
            else if (volIn is IVolume<ushort> volinT2)
            {
                System.Threading.Tasks.Parallel.For(0, volIn.VolSizeZ, new ParallelOptions() {MaxDegreeOfParallelism = 4}, (i, loopState) =>
                {
                    ArraySegment<ushort> dataIn = volinT2.GetSlice(i).DataView;
                    var volSliceOut = volOut.GetSlice(i);
                    volSliceOut.BitDepth = _lutBase.Parameter.BitDepth;
                    ArraySegment<ushort> dataOut = volSliceOut.DataView;
                    _lutBase.LutLookup(dataIn, dataOut, 0);
                });
            }
            else
            {
                OnError(new DataProcessingException("Invalid Data, only ushort and float volumes are supported"), Base.Definitions.LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }

            // clean up
            volIn.Release("ProcessVolume");
            // The clip bounds and the normalize factor are stored on the output so later stages
            // can see how the values were mapped.
            volOut.SetMetaDataIndex("LUT_ClipMin", SetMetaData("LUT_ClipMin", _lutBase.Parameter.ClipMin));
            volOut.SetMetaDataIndex("LUT_ClipMax", SetMetaData("LUT_ClipMax", _lutBase.Parameter.ClipMax));
            volOut.SetMetaDataIndex("LUT_ClipNorm", SetMetaData("LUT_ClipNorm", (float)_lutBase.Parameter.NormalizeFactor));            
            return volOut;
        }

        /// <summary>
        /// Scans every slice for the global minimum and maximum, starting from the infinities so
        /// that the first real value replaces them.
        /// </summary>
        private void FindMinMaxValue<T>(IVolume<T> volIn)
        {
            float outMaxValue = float.NegativeInfinity;
            float outMinValue = float.PositiveInfinity;

            switch (volIn) 
            {
                case IVolume<float> volInFloat:
                {
                    foreach (IVolumeSlice<float> slice in volInFloat.GetSlices())
                    {
                        // Enumerable.Min and Max throw InvalidOperationException on an empty
                        // slice.
                        var min = slice.DataView.Min();
                        var max = slice.DataView.Max();

                        outMaxValue = Math.Max(outMaxValue, max);
                        outMinValue = Math.Min(outMinValue, min);
                    }
                    break;
                }
                case IVolume<ushort> volInUShort:
                {
                    foreach (IVolumeSlice<ushort> slice in volInUShort.GetSlices())
                    {
                        var min = slice.DataView.Min();
                        var max = slice.DataView.Max();

                        outMaxValue = Math.Max(outMaxValue, max);
                        outMinValue = Math.Min(outMinValue, min);
                    }
                    break;
                }
                default:
                {
                    foreach (IVolumeSlice<T> slice in volIn.GetSlices())
                    {
                        var min = slice.DataView.Min();
                        var max = slice.DataView.Max();

                        // Other element types are converted to float through Convert.ChangeType
                        // before comparing.
                        outMaxValue = Math.Max(outMaxValue, (float)Convert.ChangeType(max, typeof(float)));
                        outMinValue = Math.Min(outMinValue, (float)Convert.ChangeType(min, typeof(float)));
                    }
                    break;
                }
            }

            // A NaN in a float slice propagates through Math.Max and Math.Min, and a volume with
            // no positive value (for example all zeros, giving max 0) also fails this test; in
            // both cases the earlier normalization bounds stay in force.
            if (outMaxValue <= 0 || float.IsNaN(outMaxValue) || float.IsNaN(outMinValue))
            {
                Logger.Warn(string.Format("ProcessVolume: Bad input volume - invalid max/min value: inMaxValue = {0}, inMinValue = {1}", outMaxValue, outMinValue));
                return;
            }
            // These bounds persist in the shared parameter and are used by the parallel lookups of
            // this volume.
            _lutBase.Parameter.NormalizeMaximum = outMaxValue;
            _lutBase.Parameter.NormalizeMinimum = outMinValue;
        }
    }
}
