/*
 * Three jaw forms; Regular is zero and so the default.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public enum JawFormEnum
    {
        Regular,
        Pointed,
        Angular
    }
}
