using System;
using System.Reflection;

namespace Evvovik.DataProcessing.Base
{
    /// <summary>
    /// Die Security Code Check prüft, ob ein erwartetete Security Codes am Ende eines Strings steht.
    /// Der Code ist einfach, aber dient dazu, vor der Manipulation von Files und Infodaten zu schützen.
    /// Er ist hier hinterlegt, um ihn für alle Recon Binaries gleichermaßen gültig zu haben.
    /// </summary>
    public class SecurityCodeCheck
    {
        /// <summary>
        /// Prüft den Security Code gegen die Version der Entry Assembly.
        /// </summary>
        public static bool CheckSecCode(string secCode)
        {
            return CheckSecCode(secCode, Assembly.GetEntryAssembly());
        }

        /// <summary>
        /// Die Datei wird entsprechend dem SecCode geprüft. Wenn die Datei den korrekten SecCode enthält,
        /// so wird der Rest des Strings (ohne den SecCode) zurückgegeben, andernfalls
        /// wird ein leerer String zurückgegeben.
        /// </summary>
        public static string CheckAndTrimSecuritySuffix(string securedString)
        {
            // Only the text after the last pipe is checked. Without a pipe the suffix is empty and
            // can never equal a version string.
            int lastPipeIndex = securedString.LastIndexOf("|");
            string lastPart = string.Empty;
            
            if (lastPipeIndex > -1)
            {
                lastPart = securedString.Substring(lastPipeIndex + 1);
            }

            // A bad or missing code gives an empty string, so callers can't tell it apart from a
            // valid but empty payload.
            if (!CheckSecCode(lastPart, Assembly.GetEntryAssembly()))
            {
                // unberechtigte Datei !
                return string.Empty;
            }

            // if we are here, we have a valid sec code, so cut it away!!
            string resultString = securedString;

            if (lastPipeIndex > -1)
            {
                // Earlier pipes stay in the returned text.
                resultString = securedString.Substring(0, lastPipeIndex);
            }

            return resultString;
        }

        /// <summary>
        /// Checks if the security code matches the expected to be "assembly version"+1.
        /// </summary>
        private static bool CheckSecCode(string secCode, Assembly caller)
        {
            // do something simple
            Version assemblyVer = caller.GetName().Version;
            Version expectedCode = new Version(assemblyVer.Major + 1, assemblyVer.Minor + 1, assemblyVer.Build + 1, assemblyVer.Revision + 1);

            return expectedCode.ToString().Equals(secCode);
        }
    }
}
