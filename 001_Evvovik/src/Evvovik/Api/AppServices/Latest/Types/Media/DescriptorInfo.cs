/*
 * Groups four string properties that describe one descriptor; nothing checks them, so any of them
 * may be null.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Media
{
    public class DescriptorInfo
    {
        public string LogicalName
        {
            get;
            set;
        }

        public string ClassicTakeType
        {
            get;
            set;
        }

        public string ShortName
        {
            get;
            set;
        }

        public string VerboseName
        {
            get;
            set;
        }
    }
}
