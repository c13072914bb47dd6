// Stand-in for the Windows certificate store helper: the tools register it, and call no member of it.
namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    public class CertificateHelper
    {
    }
}
