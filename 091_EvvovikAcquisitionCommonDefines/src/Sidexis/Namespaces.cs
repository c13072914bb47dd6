/*
 * Holds two namespace name strings; the field OPSL stores "EO2", not its own name.
 */
namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
    public static class Namespaces
    {
        public const string AcqSrv = "AcqSrv";
        public const string OPSL = "EO2";
    }
}
