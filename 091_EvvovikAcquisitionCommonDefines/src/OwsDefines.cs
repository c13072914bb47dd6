/*
 * Holds a tenant identifier and a base port, both as strings.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public static class OwsDefines
    {
        public const string TenantId = "YOUR_TENANT_ID";

        public const string BasePort = "42928";
    }
}
