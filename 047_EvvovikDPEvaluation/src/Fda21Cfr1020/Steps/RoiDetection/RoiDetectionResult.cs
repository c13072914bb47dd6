/*
 * Carries the optimized contrast regions and the MTF10 region with a validity flag and messages.
 * It is a struct, so default(RoiDetectionResult) has null regions, null ValidationMessages and
 * IsValid false. The exception constructor gives empty regions and the message. The other
 * constructor checks only the MTF region for null and hands the two contrast regions straight to
 * ContrastRegionsOfInterest.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.RoiDetection
{
	public struct RoiDetectionResult : IValidatableResult
	{
		public RoiDetectionResult([NotNull] Exception exception)
		{
			ContrastScale = new ContrastRegionsOfInterest(new RoiBaseClass(), new RoiBaseClass());
			ModulationTransferFunction10 = new RoiBaseClass();
			IsValid = false;
			ValidationMessages = new List<string> {exception.Message};
		}

		public RoiDetectionResult(
			[NotNull] RoiBaseClass pa6MaterialRoi, 
			[NotNull] RoiBaseClass pomMaterialRoi,
			[NotNull] RoiBaseClass modulationTransferFunction10, 
			IEnumerable<string> validationMessages = null)
		{
			ContrastScale = new ContrastRegionsOfInterest(pa6MaterialRoi, pomMaterialRoi);
			ModulationTransferFunction10 = modulationTransferFunction10 ?? throw new ArgumentNullException(nameof(modulationTransferFunction10));
			// A null or empty message sequence gives IsValid true, and any entry makes it false.
			IsValid = !(validationMessages?.Count() > 0);
			ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
		}

		public ContrastRegionsOfInterest ContrastScale { get; }
		
		public RoiBaseClass ModulationTransferFunction10 { get; }
		
		public bool IsValid { get; }
		public IEnumerable<string> ValidationMessages { get;  }
	}
}
