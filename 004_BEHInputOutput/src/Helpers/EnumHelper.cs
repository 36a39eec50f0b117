/*
 * Extension methods that read text for an enum value from attributes on its member: the
 * Description of DescriptionAttribute, or the ShortName or Name of DisplayAttribute. Each finds
 * the field whose name equals the value's ToString and falls back to that string when there is no
 * such field or attribute.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace BEHInputOutput.Helpers
{
    public static class EnumHelper
    {
        public static string GetDescription<T>(this T enumValue) where T : struct, IConvertible
        {
            // The constraint also admits structs such as int, so a non-enum type is caught here
            // and gives null.
            if (!typeof(T).IsEnum)
            {
                return null;
            }

            string description = enumValue.ToString();
            // A combined flags value or an undefined value prints as text like "A, B" or "5" that
            // names no field, so that text is returned unchanged.
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());

            if (fieldInfo != null)
            {
                DescriptionAttribute[] attrs = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true) as DescriptionAttribute[];
                if (attrs != null && attrs.Length > 0)
                {
                    description = attrs[0].Description;
                }
            }

            return description;
        }

        public static string GetShortName<T>(this T enumValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                return null;
            }

            string description = enumValue.ToString();
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());

            if (fieldInfo != null)
            {
                DisplayAttribute[] attrs = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), true) as DisplayAttribute[];
                if (attrs != null && attrs.Length > 0)
                {
                    // ShortName replaces the member name even when it is unset, so a
                    // DisplayAttribute without one gives null.
                    description = attrs[0].ShortName;
                }
            }

            return description;
        }

        public static string GetDisplayName<T>(this T enumValue) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                return null;
            }

            string description = enumValue.ToString();
            FieldInfo fieldInfo = enumValue.GetType().GetField(enumValue.ToString());

            if (fieldInfo != null)
            {
                DisplayAttribute[] attrs = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), true) as DisplayAttribute[];
                if (attrs != null && attrs.Length > 0)
                {
                    // Likewise, an unset Name gives null rather than the member name.
                    description = attrs[0].Name;
                }
            }

            return description;
        }
    }
}
