/*
 * Callback authentication choices; None is zero and so the default.
 */
namespace Evvovik.Api.AppServices.Latest.Types.EntitySynchronisation
{
    public enum CallbackAuthenticationMethod
    {
        None = 0,
        Basic = 1,
    }
}
