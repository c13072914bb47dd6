using System.Security;
using System.Security.Cryptography;

namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    public static class Password
    {
        private const string Characters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789!#$%&*+-=?@";

        /// <summary>
        /// A read-only password of 15 characters drawn with a cryptographic random generator.
        /// </summary>
        public static SecureString CreateRandom()
        {
            var password = new SecureString();
            for (var i = 0; i < 15; i++)
            {
                password.AppendChar(Characters[RandomNumberGenerator.GetInt32(Characters.Length)]);
            }

            password.MakeReadOnly();
            return password;
        }
    }
}
