/*
 * Maps a nullable bool to per-control checked states: a control whose parameter is Yes is checked
 * for true, one with No is checked for false, and null checks neither.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Evvovik.DeviceManager.Modules.EO.MigrationModule.Display.Converters
{
    public class RadioCheckBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both casts throw if the value is not a bool or null, or if the parameter is not a
            // RadioCheckBoxValues.
            bool? val = (bool?) value;
            RadioCheckBoxValues current = (RadioCheckBoxValues)parameter;

            if (val == true && current == RadioCheckBoxValues.Yes ||
                val == false && current == RadioCheckBoxValues.No)
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unchecked control writes null back; a checked one writes true for Yes and false
            // for No, and throws for any other enum member.
            if (!((bool)value))
            {
                return null;
            }

            RadioCheckBoxValues parm = (RadioCheckBoxValues)parameter;
            switch (parm)
            {
                case RadioCheckBoxValues.Yes:
                    return true;
                case RadioCheckBoxValues.No:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
