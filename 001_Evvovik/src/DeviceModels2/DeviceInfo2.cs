/*
 * Describes a device; Name and DeviceType can be set only inside the class, while Path and
 * Location can be set from anywhere.
 */
namespace DeviceModels2
{
    public sealed class DeviceInfo2
    {
        public string Name { get; private set; }

        public string DeviceType { get; private set; }

        public string Path { get; set; }

        public string Location { get; set; }
    }
}
