/*
 * Returns an enum value's Description attribute text, or the value's plain name when its field
 * carries no such attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Modbus
{
    static class Extensions
    {
        public static string ToDescription(this Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute attr = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
            return attr == null ? value.ToString() : attr.Description;
        }
    }
}
