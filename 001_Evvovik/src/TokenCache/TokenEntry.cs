/*
 * Exposes one cached token's id, secret, validity span and lifetime through read-only properties
 * over readonly fields.
 */
using System;

namespace TokenCache
{
    internal sealed class TokenEntry
    {
        private readonly object lifetime;
        private readonly string tokenId;
        private readonly string tokenSecret;
        private readonly TimeSpan validity;

        public string TokenId
        {
            get
            {
                return this.tokenId;
            }
        }

        public string TokenSecret
        {
            get
            {
                return this.tokenSecret;
            }
        }

        public TimeSpan Validity
        {
            get
            {
                return this.validity;
            }
        }

        public TimeSpan Lifetime
        {
            get
            {
                // Unboxes the stored object, so it must hold a boxed TimeSpan. Any other type
                // throws InvalidCastException.
                return (TimeSpan)this.lifetime;
            }
        }
    }
}
