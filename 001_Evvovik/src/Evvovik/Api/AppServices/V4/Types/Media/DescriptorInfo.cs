/*
 * Holds four settable string properties for a descriptor, with no logic or validation of its own.
 */
namespace Evvovik.Api.AppServices.V4.Types.Media
{
    public class DescriptorInfo
    {
        public string LogicalName { get; set; }
        public string ClassicTakeType { get; set; }
        public string ShortName { get; set; }
        public string VerboseName { get; set; }
    }
}
