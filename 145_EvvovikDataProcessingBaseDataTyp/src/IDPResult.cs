namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Result container for result encapsulation. Is used also for action synthesis (between data processing output and connectivity).
    /// </summary>
    /// <typeparam name="T">the result type</typeparam>
    public interface IDPResult<T>
    {
        /// <summary>
        /// The wrapped result, which the caller may replace.
        /// </summary>
        T Data { get; set; }
    }
}
