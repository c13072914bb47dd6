// Stand-in for the Windows local user accounts (netapi32 / user profiles): looks accounts up in /etc/passwd and records deletions.
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;

namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    public class UserHandler
    {
        private const string PasswdFile = "/etc/passwd";

        private readonly ILogger<UserHandler> _logger;

        public UserHandler(ILogger<UserHandler> logger)
        {
            _logger = logger;
        }

        public bool Exists(string userName)
        {
            AdminRecord.Write("user exists " + userName);
            return FindEntry(userName) != null;
        }

        public string GetUserHomeDir(string userName)
        {
            AdminRecord.Write("user home " + userName);
            return FindEntry(userName)?[5];
        }

        /// <summary>
        /// Only records the request; no account is deleted.
        /// </summary>
        public void DeleteUser(string userName)
        {
            AdminRecord.Write("user delete " + userName);
            _logger.LogInformation("Delete user {UserName} recorded", userName);
        }

        private static string[] FindEntry(string userName)
        {
            if (!File.Exists(PasswdFile))
            {
                return null;
            }

            return File.ReadLines(PasswdFile)
                .Select(line => line.Split(':'))
                .FirstOrDefault(fields => fields.Length > 5 && string.Equals(fields[0], userName, StringComparison.Ordinal));
        }
    }
}
