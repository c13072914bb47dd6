/*
 * Holds a DNS host name that was checked when the object was built, so a DnsName that exists
 * always has a value that passed every check. The constructor runs three checks in order: null or
 * whitespace, then length, then a host-name check. Any failure throws InvalidArgumentException.
 * The static IsValid lets callers test a string without catching that exception.
 */
using System;
using Evvovik.Acquisition.Common.Defines.Exceptions;

namespace Evvovik.Acquisition.Common.Defines
{
    public class DnsName
    {
        public string Value { get; }

        /// <summary>
        /// The null/whitespace check comes first because the later checks read value.Length and
        /// would throw a NullReferenceException on null. The length is tested on its own before
        /// IsValid so that a long name gets its own message, even though IsValid tests the length
        /// again.
        /// </summary>
        public DnsName(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new InvalidArgumentException("A DNS name must not be null or empty.");
            }

            if (IsBiggerThanMaxLength(value))
            {
                throw new InvalidArgumentException("The DNS name must not be longer than 80 characters.");
            }

            if (!IsValid(value))
            {
                throw new InvalidArgumentException("The DNS name must be valid.");
            }

            Value = value;
        }

        private static bool IsBiggerThanMaxLength(string value)
        {
            // Length 255 or more counts as too long, so at most 254 characters pass.
            return value.Length >= 255;
        }

        public static bool IsValid(string value)
        {
            return !IsBiggerThanMaxLength(value) && Uri.CheckHostName(value) != UriHostNameType.Unknown;
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
