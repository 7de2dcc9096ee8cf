/*
 * Turns an enum value into display text: its field's DescriptionAttribute text if there is one,
 * otherwise the member name, or null when the value matches no named member.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace VelteVo.Sales
{
    public static class EnumExtensionMethods
    {
        public static string GetDescription(this Enum value)
        {
            Type type = value.GetType();
            // Enum.GetName returns null for a value with no defined name, such as a cast number.
            string name = Enum.GetName(type, value);
            if (name != null)
            {
                FieldInfo field = type.GetField(name);
                if (field != null)
                {
                    DescriptionAttribute attr =
                           Attribute.GetCustomAttribute(field,
                             typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null)
                    {
                        return attr.Description;
                    }
                    return name;
                }
            }
            return null;
        }
    }
}
