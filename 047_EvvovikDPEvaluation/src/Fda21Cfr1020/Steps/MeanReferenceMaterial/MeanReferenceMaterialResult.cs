/*
 * Holds the two mean reference material parameters with a validity flag and messages. The
 * exception constructor yields empty parameters, IsValid false and the exception message. The
 * other constructor requires both parameters and derives validity from whether any message was
 * supplied.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.MeanReferenceMaterial
{
	public sealed class MeanReferenceMaterialResult : IValidatableResult
	{
		public MeanReferenceMaterialResult([NotNull] Exception exception)
		{
			MeanReferenceMaterial1 = new ParamBaseClass();
			MeanReferenceMaterial2 = new ParamBaseClass();
			IsValid = false;
			ValidationMessages = new List<string> {exception.Message};
		}

		public MeanReferenceMaterialResult(
			[NotNull] ParamBaseClass meanReferenceMaterial1, 
			[NotNull] ParamBaseClass meanReferenceMaterial2, 
			IEnumerable<string> validationMessages = null)
		{
			MeanReferenceMaterial1 = meanReferenceMaterial1 ?? throw new ArgumentNullException(nameof(meanReferenceMaterial1));
			MeanReferenceMaterial2 = meanReferenceMaterial2 ?? throw new ArgumentNullException(nameof(meanReferenceMaterial2));
			// A null or empty message sequence gives IsValid true. One or more entries make it
			// false; for example, two messages give false and are kept as given.
			IsValid = !(validationMessages?.Count() > 0);
			ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
		}

		public ParamBaseClass MeanReferenceMaterial1 { get; }
		public ParamBaseClass MeanReferenceMaterial2 { get; }

		public bool IsValid { get; }
		public IEnumerable<string> ValidationMessages { get; }
	}
}
