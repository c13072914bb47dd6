/*
 * Plain name, description and type strings for a device program.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public class DeviceProgramDescription
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
