/*
 * Carries a device's location details as plain strings: building and floor through Get and Set
 * methods, DeviceType and Location as auto-properties, all null until assigned and stored
 * unchecked.
 */
namespace Locations
{
    public sealed class DeviceLocation
    {
        private string building;
        private string floor;

        public string GetBuilding()
        {
            return building;
        }

        public void SetBuilding(string value)
        {
            building = value;
        }

        public string DeviceType { get; set; }

        public string GetFloor()
        {
            return floor;
        }

        public void SetFloor(string value)
        {
            floor = value;
        }

        public string Location { get; set; }
    }
}
