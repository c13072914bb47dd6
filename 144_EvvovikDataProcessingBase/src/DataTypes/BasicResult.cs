/*
 * Wraps a byte payload with a result type and an optional prefix, so consumers can sort results by
 * type; all three values stay writable after construction.
 */
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Base.DataTypes
{
    /// <summary>
    /// Basic default implementation for <see cref="IDPResult"/>.
    /// </summary>
    public class BasicResult : IDPResult
    {
        /// <summary>
        /// Omitted arguments leave Type as UNKNOWN and Prefix as null.
        /// </summary>
        public BasicResult(byte[] data, DataObjectResultType type = DataObjectResultType.UNKNOWN, string prefix = null)
        {
            // The array reference itself is stored.
            Data = data;
            Type = type;
            Prefix = prefix;
        }

        /// <inheritdoc />
        public byte[] Data { get; set; }

        /// <inheritdoc />
        public DataObjectResultType Type { get; set; }

        /// <inheritdoc />
        public string Prefix { get; set; }
    }
}
