using System;
using System.Reflection;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public class SecurityCodeCheck
    {
        public static bool CheckSecCode(string secCode)
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            if (v.Revision != 0)
            {
                return true;
            }

            Version ver = new Version(v.Major + 1, v.Minor + 1, v.Build + 1, v.Revision + 1);

            if (ver.ToString().Equals(secCode))
            {
                return true;
            }

            return false;
        }
    }
}
