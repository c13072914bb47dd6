using System;
using System.Text.RegularExpressions;

namespace Evvovik.DataProcessing.Tools.OpenCL
{
    /// <summary>
    /// The platform version text "OpenCL &lt;major&gt;.&lt;minor&gt; &lt;platform-specific information&gt;".
    /// </summary>
    public sealed class Version
    {
        public Version(string versionText)
        {
            var match = Regex.Match(versionText, @"^OpenCL (\d+)\.(\d+)");
            if (!match.Success)
            {
                throw new FormatException("Not an OpenCL version: " + versionText);
            }

            MajorVersion = int.Parse(match.Groups[1].Value);
            MinorVersion = int.Parse(match.Groups[2].Value);
        }

        public int MajorVersion { get; }

        public int MinorVersion { get; }
    }
}
