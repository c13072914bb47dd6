/*
 * Names a media or order type by logical, short and verbose name, plus its classic take type
 * string.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DescriptorInfo
    {
        public string LogicalName { get; set; }
        public string ClassicTakeType { get; set; }
        public string ShortName { get; set; }
        public string VerboseName { get; set; }
    }
}
