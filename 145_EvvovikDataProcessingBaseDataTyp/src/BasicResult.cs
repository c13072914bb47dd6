namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// basic result object
    /// </summary>
    /// <typeparam name="T">type of the result</typeparam>
    public class BasicResult<T>  : IDPResult<T>
    {
        /// <summary>
        /// Simple wrapper; the data is stored as given, including null.
        /// </summary>
        public BasicResult(T _data)
        {
            Data = _data;
        }

        #region IDPResult<T> members

        /// <summary>
        /// <see cref="IDPResult{T}.Data"/>
        /// </summary>
        public T Data
        {
            get;
            set;
        }

        #endregion IDPResult<T> members
    }
}
