/*
 * Empty abstract base that lets FilterOption hold FilterParameter<T> instances of differing value
 * types in one list.
 */
namespace Evvovik.Api.AppServices.V3.Types.Media
{
    public abstract class FilterParameterBase
    {
        #region Constructor

        /// <summary>
        /// Only derived classes like FilterParameter&lt;T&gt; call this constructor.
        /// </summary>
        protected FilterParameterBase()
        {
        }

        #endregion
    }
}
