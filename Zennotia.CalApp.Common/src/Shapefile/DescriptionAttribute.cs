using System;
using System.Reflection;

namespace Zennotia.CalApp.Common.Shapefile
{
    /// <summary>
    /// Describes an enum member, in a long form for messages and a short form for file codes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class DescriptionAttribute : Attribute
    {
        public string LongDescription { get; set; }
        public string ShortDescription { get; set; }
    }

    public class EnumDescription
    {
        /// <summary>
        /// Returns the DescriptionAttribute on the given enum member, or null when it has none.
        /// </summary>
        public static DescriptionAttribute GetDescriptionAttribute(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            return (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
        }
    }
}
