/*
 * Supplies the fixed XML file names for quality check definition, acceptance result and dose
 * measurement files.
 */
namespace Evvovik.Phobos.Common
{
    public class QualityCheckMetaDataFileNames
    {
        public static string QualityCheckDefinition => @"qualityCheckDefinition.xml";
        public static string AcceptanceTestResult => @"acceptanceResult.xml";
        public static string DoseMeasurement => @"doseMeasurement.xml";
    }
}
