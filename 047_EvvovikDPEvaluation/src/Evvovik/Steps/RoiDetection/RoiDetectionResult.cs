/*
 * Carries the regions found by ROI detection together with a validity flag and messages. The
 * exception constructor marks the result invalid and fills every region with a default
 * RoiBaseClass, so consumers still get region objects. The other constructor takes explicit
 * regions and derives validity from the messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvovik.Phobos.Common;
using Evvovik.DPEvaluation.Shared;


namespace Evvovik.DPEvaluation.Evvovik.Steps.RoiDetection
{
    public struct RoiDetectionResult : IValidatableResult
    {
        public RoiDetectionResult(Exception exception)
        {
            Contrast = new ContrastRegionsOfInterest(new RoiBaseClass(), new RoiBaseClass());
            ModulationTransferFunction10 = new RoiBaseClass();
            ProjectionImage = new RoiBaseClass();
            SignalToNoiseRatio = new RoiBaseClass();
            
            // The exception's message becomes the single validation message.
            IsValid = false;
            ValidationMessages = new List<string> { exception.Message };
        }

        public RoiDetectionResult(RoiBaseClass pa6MaterialRoi,
                                  RoiBaseClass pomMaterialRoi,
                                  RoiBaseClass modulationTransferFunction10,
                                  RoiBaseClass projectionImage,
                                  RoiBaseClass signalToNoiseRatio, 
                                  IEnumerable<string>? validationMessages = null)
        {
            Contrast = new ContrastRegionsOfInterest(pa6MaterialRoi, pomMaterialRoi);
            // The two contrast regions go to ContrastRegionsOfInterest without a null check here.
            // The other three regions throw ArgumentNullException when null.
            ModulationTransferFunction10 = modulationTransferFunction10 ?? throw new ArgumentNullException(nameof(modulationTransferFunction10));
            ProjectionImage = projectionImage ?? throw new ArgumentNullException(nameof(projectionImage));
            SignalToNoiseRatio = signalToNoiseRatio ?? throw new ArgumentNullException(nameof(signalToNoiseRatio));

            // Valid when the messages are null or empty. Null gives a lifted comparison of false,
            // an empty list gives 0 > 0, also false, and false == false is true. One or more
            // messages yield false.
            IsValid = validationMessages?.Count() > 0 == false;
            // Null becomes an empty sequence so readers can enumerate the messages without a
            // check.
            ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
        }


        public ContrastRegionsOfInterest Contrast { get; }

        public RoiBaseClass ModulationTransferFunction10 { get; }

        public RoiBaseClass ProjectionImage { get; }

        public RoiBaseClass SignalToNoiseRatio { get; }

        public bool IsValid { get; }

        public IEnumerable<string> ValidationMessages { get; }
    }
}
