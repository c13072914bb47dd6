/*
 * Holds four settings; MaxItems may be null, and no limit is checked here.
 */
using App.Common;

namespace Configuration
{
    public class Options2
    {
        public Tag Level { get; set; }

        public string Title { get; set; }

        public string Label { get; set; }

        public int? MaxItems { get; set; }
    }
}
