// Stand-in for the Windows LSA policy wrapper (advapi32 Lsa*): the tools register it, and call no member of it.
namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    public class LsaWrapper
    {
    }
}
