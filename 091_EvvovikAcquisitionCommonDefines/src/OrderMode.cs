/*
 * Serializable order mode: ManualAccept is 0, the enum default, and AutoAccept is 1.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    using System;

    [Serializable]
    public enum OrderMode
    {
        ManualAccept,
        AutoAccept
    }
}
