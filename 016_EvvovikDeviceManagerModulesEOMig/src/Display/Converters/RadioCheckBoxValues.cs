/*
 * A two-valued Yes or No choice kept among the display converters.
 */
namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.Converters
{
    public enum RadioCheckBoxValues
    {
        Yes,
        No,
    }
}
