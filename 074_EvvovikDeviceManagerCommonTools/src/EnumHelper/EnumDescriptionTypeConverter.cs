using System;
using System.ComponentModel;
using System.Globalization;

namespace Evvovik.DeviceManager.Common.Tools.EnumHelper
{
    /// <summary>
    /// Shows an enum member as the text of its Description attribute, or its name without one.
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                // A value that names no single member, such as combined flags or an undefined
                // number, finds no field and falls through to the base converter.
                var field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    // An empty Description counts as none, so the member name is shown.
                    return attributes.Length > 0 && !string.IsNullOrEmpty(attributes[0].Description)
                        ? attributes[0].Description
                        : value.ToString();
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
