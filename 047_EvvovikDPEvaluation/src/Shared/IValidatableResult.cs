/*
 * Lets a result report whether it is valid, together with its validation messages.
 */
using System.Collections.Generic;

namespace Evvovik.DPEvaluation.Shared
{
    public interface IValidatableResult
    {
        bool IsValid { get; }
        IEnumerable<string> ValidationMessages { get; }
    }
}
