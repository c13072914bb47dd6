/*
 * Measures uniformity on three slices with one five-ROI layout. For each slice, the average of the
 * five ROI means is that slice's new baseline. When the previous result supplies a baseline, the
 * parameter value is the native uniformity against it. New means go out in RoiMean, which chains
 * calls through previousResult. Errors are logged and returned as an invalid result.
 */
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common;
using Evvovik.DPEvaluation.Common.Interop;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.Shared.Extensions;
using Evvovik.DPEvaluation.UkHpaRpd065.Configuration;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;

namespace Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity
{
    public sealed class UniformityStep : IUniformityStep
    {
        public UniformityStep(VolumeSize volumeSize, ILoggingService<UniformityStep> log = null,
            IPhantomDINWrapper nativeWrapper = null, IQualityParameterDefaults parameterDefaults = null)
        {
            Log = log ?? new LoggingService<UniformityStep>();
            NativeWrapper = nativeWrapper ?? new PhantomDINWrapper();
            ParameterDefaults = parameterDefaults ?? new QualityParameterDefaults(volumeSize);
        }

        private ILoggingService<UniformityStep> Log { get; }
        private IPhantomDINWrapper NativeWrapper { get; }
        private IQualityParameterDefaults ParameterDefaults { get; }

        public UniformityResult ComputeUniformityIndicator(IVolumeSlice<float> sliceAboveCenter,
            IVolumeSlice<float> sliceBelowCenter, IVolumeSlice<float> sliceBottom,
            RegionOfInterestLayout uniformityRois, UniformityResult previousResult, bool renderRegionsOfInterest = false)
        {
            try
            {
                Log.Info("Uniformity test");
                (double? previousHighDense, double? previousMidDense, double? previousAir) prevRoi;
                if (previousResult != null)
                {
                    // Setting all three fields gives the tuple definite assignment without an
                    // initialiser.
                    prevRoi.previousHighDense = previousResult.RoiMean.HighDense;
                    prevRoi.previousMidDense = previousResult.RoiMean.MidDense;
                    prevRoi.previousAir = previousResult.RoiMean.AirCylinder;
                }
                else
                {
                    prevRoi = (null, null, null);
                }

                (double? newHighDenseVal, double? newMidDenseVal, double? newAirCylinderVal) newRoi = (null, null, null);

                // Each parameter is a fresh default from ParameterDefaults, filled in by Compute.
                var uniformityAboveCenter = ParameterDefaults.UniformityAboveCenter();
                Compute(sliceAboveCenter, uniformityRois, renderRegionsOfInterest, uniformityAboveCenter,
                    prevRoi.previousHighDense, ref newRoi.newHighDenseVal);

                var uniformityBelowCenter = ParameterDefaults.UniformityBelowCenter();
                Compute(sliceBelowCenter, uniformityRois, renderRegionsOfInterest, uniformityBelowCenter,
                    prevRoi.previousMidDense, ref newRoi.newMidDenseVal);

                var uniformityBottom = ParameterDefaults.UniformityBottom();
                Compute(sliceBottom, uniformityRois, renderRegionsOfInterest, uniformityBottom,
                    prevRoi.previousAir, ref newRoi.newAirCylinderVal);

                (double highDense, double midDense, double airCylinder) newMeanRoiVals 
                    = (newRoi.newHighDenseVal.Value, newRoi.newMidDenseVal.Value, newRoi.newAirCylinderVal.Value);
                // No messages are passed, so a result built here has IsValid true.
                return new UniformityResult(uniformityAboveCenter, uniformityBelowCenter, uniformityBottom, newMeanRoiVals);
            }
            catch (Exception e)
            {
                Log.Error(e, "Unexpected exception calculating the Uniformity: " + e.Message);
                return new UniformityResult(e);
            }
        }

        /// <summary>
        /// Averages CalcMean over the five ROIs, returns that mean through newRoiMeanVal, and fills
        /// uniformityParam. For example, means of 100, 102, 98, 101 and 99 give 500 / 5 = 100. With
        /// no previous mean, Reference and Value both become 100. With a previous mean of 95,
        /// Reference is 95 and Value is CalcUniformity's result against 95.
        /// </summary>
        private void Compute(IVolumeSlice<float> slice, RegionOfInterestLayout uniformityRois,
            bool renderRegionsOfInterest, ParamBaseClass uniformityParam, double? prevRoiMeanVal, 
            ref double? newRoiMeanVal)
        {
            var rois = new List<RoiBaseClass>
            {
                uniformityRois.Upper,
                uniformityRois.Lower,
                uniformityRois.Left,
                uniformityRois.Right,
                uniformityRois.Center,
            };

            var newRoiVal = 0.0d;
            foreach (var roi in rois)
            {
                newRoiVal += NativeWrapper.CalcMean(slice, roi);
            }
            newRoiVal /= rois.Count;

            // The current mean is reported in both branches, so the caller always gets a fresh
            // baseline.
            newRoiMeanVal = newRoiVal;
            if (prevRoiMeanVal == null)
            {
                uniformityParam.Reference = newRoiVal;
                uniformityParam.Value = newRoiVal;
            }
            else
            {
                uniformityParam.Reference = prevRoiMeanVal.Value;
                uniformityParam.Value = NativeWrapper.CalcUniformity(slice, uniformityRois, prevRoiMeanVal.Value);
            }

            Log.Info("Uniformity quality check: " + uniformityParam.Prettify(uniformityParam.Value));
            
            // ROIs are drawn only on request, after the slice has been measured.
            if (renderRegionsOfInterest)
            {
                NativeWrapper.RenderROIToImage(slice, uniformityRois.Center);
                NativeWrapper.RenderROIToImage(slice, uniformityRois.Lower);
                NativeWrapper.RenderROIToImage(slice, uniformityRois.Upper);
                NativeWrapper.RenderROIToImage(slice, uniformityRois.Left);
                NativeWrapper.RenderROIToImage(slice, uniformityRois.Right);
            }
        }
    }
}
