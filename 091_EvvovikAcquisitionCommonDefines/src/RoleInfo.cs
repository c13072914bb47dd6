/*
 * User role, with Unknown last at three rather than zero.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public enum RoleInfo
    {
        Doctor,
        DentalAssistant,
        RadiologyTech,
        Unknown
    }
}
