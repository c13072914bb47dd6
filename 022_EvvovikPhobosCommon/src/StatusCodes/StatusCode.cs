using System;
using System.Diagnostics.CodeAnalysis;
using Evvovik.Phobos.Common.ExceptionHandling;

namespace Evvovik.Phobos.Common.StatusCodes
{
    /// <summary>
    /// The status code is a 4 byte value. Byte 0-2 are the code itself and byte 3 is the category of the status code.
    /// These categories can be business, technical or success.
    /// Every project has own reserved codes for success, business and technical errors. The project specific status
    /// codes are partitioned per project per error type (success, business or technical). Example: project specific success codes
    /// are in the range 0x000000 and 0x000FFF. Contract specific business codes are in the range 0x001000 and 0x001FFF. Contract
    /// specific technical codes are in the range 0x002000 and 0x002FFF. Codes in 0x00300 till 0x000FFF are reserved for future
    /// use.
    /// </summary>
    [SuppressMessage("Design", "RCS1036:Remove redundant empty line.", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class StatusCode
    {
        #region ------------------   CONSTRUCTORS   ------------------
        
        /// <summary>
        /// The code occupies the low three bytes and the category the highest byte, read as little
        /// endian. Example: Technical with code 3 gives bytes 03 00 00 and the category byte.
        /// </summary>
        private StatusCode(Category category, uint code)
        {
            // Accepts codes up to 4096 only, a tighter limit than three bytes allow.
            if (code > Math.Pow(2, 12))
            {
                throw new ArgumentException("Only 3-byte codes are allowed", nameof(code));
            }

            byte[] codeBytes = BitConverter.GetBytes(code);
            var mergedBytes = new[] { codeBytes[0], codeBytes[1], codeBytes[2], (byte)category };
            Value = BitConverter.ToInt32(mergedBytes, 0);
        }

        /// <summary>
        /// Wraps a raw value unchanged, with no range or category check.
        /// </summary>
        private StatusCode(int value)
        {
            Value = value;
        }

        #endregion

        #region ------------------    PROPERTIES    ------------------

        public int Value { get; }

        #endregion

        #region ------------------   STATIC FIELDS   ------------------

        /// <summary>
        /// Category Success with code 0.
        /// </summary>
        public static StatusCode Success { get; } = new StatusCode(Category.Success, 0);

        #endregion

        #region ------------------  OPERATOR OVERLOADS  ------------------

        /// <summary>
        /// Defines equality operator.
        /// </summary>
        /// <param name="left">The left side of the operator.</param>
        /// <param name="right">The right side of the operator.</param>
        /// <returns>True if left-side equals right-side, otherwise false.</returns>
        public static bool operator ==(StatusCode left, StatusCode right)
        {
            // Two nulls compare equal; null and a non-null code compare unequal.
            return left?.Value == right?.Value;
        }

        /// <summary>
        /// Defines inequality operator.
        /// </summary>
        /// <param name="left">The left side of the operator.</param>
        /// <param name="right">The right side of the operator.</param>
        /// <returns>True if left-side does not equal right-side, otherwise false.</returns>
        public static bool operator !=(StatusCode left, StatusCode right)
        {
            return !(left?.Value == right?.Value);
        }

        /// <summary>Performs an explicit conversion from <see cref="int"/> to <see cref="StatusCode"/>.</summary>
        /// <param name="code"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator StatusCode(int code)
        {
            return new StatusCode(code);
        }

        /// <summary>Performs an explicit conversion from <see cref="StatusCode"/> to <see cref="int"/>.</summary>
        /// <param name="code"></param>
        /// <returns>The result of the conversion.</returns>
        public static explicit operator int(StatusCode code)
        {
            return code.Value;
        }

        #endregion

        #region ------------------    EQUALITY IMPLEMENTATION    ------------------

        public override bool Equals(object obj)
        {
            return obj is StatusCode other && Value == other.Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        #endregion

        #region ------------------   PUBLIC METHODS   ------------------

        /// <summary>
        /// Checks if the status code is of the specified category.
        /// </summary>
        /// <param name="category">The status code category.</param>
        /// <returns>True if this is the specified category, otherwise false.</returns>
        public bool IsOfCategory(Category category)
        {
            // Byte 3 holds the category on little-endian platforms, matching how the constructor
            // built it.
            byte[] bytes = BitConverter.GetBytes(Value);
            return (byte)category == bytes[3];
        }

        /// <summary>
        /// Check if this status code represents a success state.
        /// </summary>
        /// <returns>True if status code represents a success state, otherwise false.</returns>
        public bool IsSuccess()
        {
            // Tests for a top byte of zero rather than calling IsOfCategory(Category.Success), so
            // the two agree only while Success has the value zero.
            byte[] bytes = BitConverter.GetBytes(Value);
            return bytes[3] == 0;
        }

        /// <summary>
        /// Throws an exception if this status code does not represent a success.
        /// </summary>
        /// <exception cref="StatusCodeException">Thrown if the status code does not 
        /// represent a success result.</exception>
        public void ThrowIfNotSuccess()
        {
            if (!IsSuccess())
                throw new StatusCodeException(this);
        }

        #endregion

        #region ------------------   OVERRIDES   ------------------

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="StatusCode"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="StatusCode"/>.
        /// </returns>
        public override string ToString()
        {
            return $"StatusCode: {Value}";
        }

        #endregion

        #region ------------------   NESTED TYPES   ------------------

        /// <summary>
        /// Technical error codes; each number must stay unique within the category because equality
        /// compares Value only.
        /// </summary>
        public static class Technical
        {
            #region ------------------   STATIC FIELDS   ------------------

            public static StatusCode UnknownException { get; } =
                new StatusCode(Category.TechnicalException, 0x000000);

            public static StatusCode CommandLineParserException { get; } =
                new StatusCode(Category.TechnicalException, 0x000001);

            public static StatusCode DataContainerParserException { get; } =
                new StatusCode(Category.TechnicalException, 0x000002);

            public static StatusCode QualityCheckDin6868Exception { get; } =
                new StatusCode(Category.TechnicalException, 0x000003);

            public static StatusCode QualityCheck21CFR1020Exception { get; } =
                new StatusCode(Category.TechnicalException, 0x000004);

            public static StatusCode QualityCheckEvvovikException { get; } =
                new StatusCode(Category.TechnicalException, 0x000005);

            public static StatusCode VolumeSlicingException { get; } =
                new StatusCode(Category.TechnicalException, 0x000006);

            public static StatusCode RoiDetectionException { get; } =
                new StatusCode(Category.TechnicalException, 0x000007);

            public static StatusCode StartupOptionsException { get; } =
                new StatusCode(Category.TechnicalException, 0x000008);

            public static StatusCode QualityCheckUkException { get; } =
                new StatusCode(Category.TechnicalException, 0x000009);

            #endregion
        }

        /// <summary>
        /// Business error codes, numbered separately from technical ones since the category byte
        /// differs.
        /// </summary>
        public static class Business
        {
            #region ------------------   STATIC FIELDS   ------------------

            public static StatusCode UnknownException { get; } =
                new StatusCode(Category.BusinessException, 0x000000);
            
            #endregion
        }

        #endregion
    }
}
