/*
 * Formats whether a measured value lies within a parameter's accepted range, which runs from
 * Reference times (1 minus LowerTolerance percent) to Reference times (1 plus UpperTolerance
 * percent). Prettify rounds the value and the bounds to Precision decimals, away from zero, before
 * comparing; PrettyPrintAcceptance compares and prints the raw doubles. Both return an accepted or
 * rejected message with the value, the reference and the range.
 */
using System;

using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.Shared.Extensions
{
    /// <summary>
    /// Provides extension methods for <see cref="ParamBaseClass"/> to make the acceptance routines easier to use.
    /// </summary>
    public static class ParamBaseClassExtensions
    {
        /// <summary>
        /// Prettifies the specified instance: evaluates the value against the acceptance criteria.
        /// </summary>
        /// <param name="instance">The instance to prettify.</param>
        /// <param name="value">According <see cref="ParamBaseClass"/> value.</param>
        /// <returns>A message telling whether the rounded value is accepted, with reference and allowed range.</returns>
        public static string Prettify(this ParamBaseClass instance, double? value)
        {
            // Example: Reference 10, both tolerances 10 and Precision 0 give the range [9 .. 11];
            // 8.5 rounds to 9 and is accepted here, while PrettyPrintAcceptance would reject 8.5.
            // A null value is always rejected.
            bool ValueAccepted() => value.HasValue && Math.Round(instance.Reference * (1d - instance.LowerTolerance / 100d), instance.Precision, MidpointRounding.AwayFromZero) <= Math.Round(value.Value, instance.Precision, MidpointRounding.AwayFromZero) && Math.Round(value.Value, instance.Precision, MidpointRounding.AwayFromZero) <= Math.Round(instance.Reference * (1d + (instance.UpperTolerance / 100d)), instance.Precision, MidpointRounding.AwayFromZero);

            // On rejection a null value is printed as 0, through the default of double.
            return ValueAccepted() ?
                string.Format(
                    "value {0} accepted (reference: {1}, allowed range: [{2} .. {3}]",
                    Math.Round(value.Value, instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference, instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference * (1d - instance.LowerTolerance / 100d), instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference * (1d + instance.UpperTolerance / 100d), instance.Precision, MidpointRounding.AwayFromZero)) :
                string.Format(
                    "value {0} rejected (reference: {1}, allowed range: [{2} .. {3}]",
                    Math.Round(value ?? default, instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference, instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference * (1d - instance.LowerTolerance / 100d), instance.Precision, MidpointRounding.AwayFromZero),
                    Math.Round(instance.Reference * (1d + instance.UpperTolerance / 100d), instance.Precision, MidpointRounding.AwayFromZero));
        }

        public static string PrettyPrintAcceptance(this ParamBaseClass instance, double value)
        {
            // There is no rounding here, so the test is exact on doubles. With a positive
            // Reference and an infinite UpperTolerance the upper bound is infinity, so any value
            // at or above the lower bound passes. A NaN value fails both comparisons and is
            // rejected.
            bool ValueAccepted() => instance.Reference * (100 - instance.LowerTolerance) / 100 <= value && value <= instance.Reference * (100 + instance.UpperTolerance) / 100;

            return ValueAccepted() ?
                string.Format(
                    "value {0} accepted (reference: {1}, allowed range: [{2} .. {3}]",
                    value,
                    instance.Reference,
                    instance.Reference * (1d - instance.LowerTolerance / 100d),
                    instance.Reference * (1d + instance.UpperTolerance / 100d)) :
                string.Format(
                    "value {0} rejected (reference: {1}, allowed range: [{2} .. {3}]",
                    value,
                    instance.Reference,
                    instance.Reference * (1d - instance.LowerTolerance / 100d),
                    instance.Reference * (1d + instance.UpperTolerance / 100d));
        }
    }
}
