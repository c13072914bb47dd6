/*
 * User roles and patient sex; default(RoleInfo) is Doctor, while default(Sex) is UNKNOWN.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{

    public enum RoleInfo
    {
        Doctor,
        DentalAssistant,
        RadiologyTech,
        Unknown,
    };

    [Serializable]
    public enum Sex
    {
        UNKNOWN,
        MALE,
        FEMALE
    };
}
