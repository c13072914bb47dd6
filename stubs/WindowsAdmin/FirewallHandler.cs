// Stand-in for the Windows Firewall rule store (INetFwPolicy2): records each request.
namespace Evvovik.Acquisition.Tools.Common.Helpers
{
    public class FirewallHandler
    {
        public void DeleteRules(string namePrefix)
        {
            AdminRecord.Write("firewall delete-rules " + namePrefix);
        }
    }
}
