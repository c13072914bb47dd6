using System.IO;
using System.Reflection;

namespace Evvovik.DeviceManager.Common.Tools.IO
{
    public static class IOUtil
    {
        /// <summary>
        /// The folder the assembly was loaded from.
        /// </summary>
        public static string GetAssemblyDirectory(Assembly assembly)
        {
            return Path.GetDirectoryName(assembly.Location);
        }
    }
}
