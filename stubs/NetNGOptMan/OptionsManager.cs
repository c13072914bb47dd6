// Stand-in for the SIDEXIS options manager COM server (ProgID "SIDEXISNG.OptionsManager") and its interop
// assembly: the IOptionsManager interface that 036 embeds, and a COM-visible class that answers GetOption from
// the "Name=Value" lines of SidexisOptions.txt beside this assembly. Register it with "regasm /codebase
// NetNGOptMan.dll" so that OptManFactory finds it.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

[assembly: ImportedFromTypeLib("NetNGOptMan")]
[assembly: Guid("3B2E1C4D-5F60-4A7B-8C9D-0E1F2A3B4C5D")]

namespace NetNGOptMan
{
    [Guid("FC3E676D-0835-4821-AEE9-B29DDA0C127D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IOptionsManager
    {
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(1)]
        string GetOption([MarshalAs(UnmanagedType.BStr)] string strOption, [MarshalAs(UnmanagedType.BStr)] string strDefault);
    }

    [ComVisible(true)]
    [ProgId("SIDEXISNG.OptionsManager")]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("9D4C2B1A-7E6F-4D3C-B2A1-0F9E8D7C6B5A")]
    public class OptionsManager : IOptionsManager
    {
        public const string OptionsFileName = "SidexisOptions.txt";

        /// <summary>
        /// The value of the first line "strOption=value" (name compared without case); strDefault when the
        /// file or the line is missing.
        /// </summary>
        public string GetOption(string strOption, string strDefault)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(OptionsManager).Assembly.Location), OptionsFileName);
            if (!File.Exists(path))
            {
                return strDefault;
            }

            var line = File.ReadLines(path)
                .Select(l => l.Split(new[] { '=' }, 2))
                .FirstOrDefault(parts => parts.Length == 2 && string.Equals(parts[0].Trim(), strOption, StringComparison.OrdinalIgnoreCase));
            return line != null ? line[1].Trim() : strDefault;
        }
    }
}
