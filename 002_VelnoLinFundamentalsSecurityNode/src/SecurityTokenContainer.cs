/*
 * Holds a token pair with its lifetime and a stopwatch the caller started before requesting the
 * tokens, so Age keeps growing and the client renews once Age nears ValidityPeriod.
 */
using System;
using System.Diagnostics;

namespace VelnoLin.Fundamentals.Security.NodeAuthenticationClient
{
    internal sealed class SecurityTokenContainer
    {
        private readonly Stopwatch _age;

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public TimeSpan ValidityPeriod { get; }

        public TimeSpan Age => _age.Elapsed;

        internal SecurityTokenContainer(string accessToken, string refreshToken, TimeSpan validityPeriod, Stopwatch age)
        {
            _age = age;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            ValidityPeriod = validityPeriod;
        }
    }
}
