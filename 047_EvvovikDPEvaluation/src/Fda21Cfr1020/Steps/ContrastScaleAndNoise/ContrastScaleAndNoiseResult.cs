/*
 * Holds the contrast scale and noise parameters of one evaluation together with a validity flag
 * and messages. The exception constructor gives empty parameters, IsValid false and the exception
 * message; the other constructor rejects null parameters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Evvovik.DPEvaluation.Shared;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Fda21Cfr1020.Steps.ContrastScaleAndNoise
{
	public sealed class ContrastScaleAndNoiseResult : IValidatableResult
	{
		public ContrastScaleAndNoiseResult([NotNull] Exception exception)
		{
			ContrastScale = new ParamBaseClass();
			Noise = new ParamBaseClass();
			IsValid = false;
			ValidationMessages = new List<string> {exception.Message};
		}

		public ContrastScaleAndNoiseResult(
			[NotNull] ParamBaseClass contrastScale, 
			[NotNull] ParamBaseClass noise,
			IEnumerable<string> validationMessages = null)
		{
			ContrastScale = contrastScale ?? throw new ArgumentNullException(nameof(contrastScale));
			Noise = noise ?? throw new ArgumentNullException(nameof(noise));
			// IsValid is true when the messages are null or empty and false once the sequence has
			// at least one entry; for example, a list with one string gives false.
			IsValid = !(validationMessages?.Count() > 0);
			ValidationMessages = validationMessages ?? Enumerable.Empty<string>();
		}

		public ParamBaseClass ContrastScale { get; }
		
		public ParamBaseClass Noise { get; }
	
		public bool IsValid { get; }
		public IEnumerable<string> ValidationMessages { get; }
	}
}
