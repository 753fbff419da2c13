/*
 * Parses a name or numeric text into enum T, returning default(T) when parsing throws.
 */
using System;

namespace ZalneVan
{
    public static class ExtensionMethods
    {
        public static T GetEnum<T>(this string value)
        {
            try
            {
                return (T) Enum.Parse(typeof (T), value);
            }
            catch
            {
                return default(T);
            }
        }
    }
}
