/*
 * Reads version text from an assembly and turns the leading numeric part of a semantic-version
 * string into a System.Version.
 */
using System.Reflection;
using System.Text.RegularExpressions;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class AssemblyInfoHelper
    {
        public static string AssemblyVersion(Assembly assembly)
        {
            // The first informational version attribute, if there is one, is returned as is;
            // otherwise the numeric assembly version is used.
            if (((assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false)) is AssemblyInformationalVersionAttribute[] assemblyInformationalVersionAttributes))
            {
                if (assemblyInformationalVersionAttributes.Length >= 1)
                {
                    return assemblyInformationalVersionAttributes[0].InformationalVersion;
                }
            }

            return assembly.GetName().Version.ToString();
        }

        public static System.Version ExtractVersionFromSemVerString(string vcsInfo)
        {
            // Keeps only the leading three or four dot-separated numbers, e.g. "1.2.3-beta+abc"
            // gives "1.2.3". With no match, the empty result makes the Version constructor throw.
            Regex r = new Regex(@"^(?<version>(\d+\.){2}\d+(\.\d+)?)");
            var version = r.Match(vcsInfo).Value;

            return new System.Version(version);
        }
    }
}
