/*
 * Memberless abstract base that lets FilterOption hold FilterParameter<T> of any T in one list.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;

namespace Evvovik.Api.AppServices.V5.Types.Media
{
	[ExcludeFromCodeCoverage, DebuggerStepThrough]
	public abstract class FilterParameterBase
	{
		protected FilterParameterBase()
		{
		}
	}
}
