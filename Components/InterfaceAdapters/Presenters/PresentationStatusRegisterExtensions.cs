/*
 * Builds readable text for a PresentationStatusRegister value by joining the Description attribute
 * texts of its set flags with commas, in the order Enum.GetValues returns them; zero and Stopped
 * give the Stopped text alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using CoreComponents.DomainEntities;

namespace InterfaceAdapters.Presenters
{
    public static class PresentationStatusRegisterExtensions
    {
        public static string Description(this PresentationStatusRegister currentEnum)
        {
            var buffer = new StringBuilder();

            // Zero matches no flag in the loop, and Stopped contains every flag, so both are
            // mapped to the Stopped description instead.
            if (currentEnum == 0 || currentEnum == PresentationStatusRegister.Stopped)
            {
                buffer.Append(ToString(PresentationStatusRegister.Stopped));
                return buffer.Remove(buffer.Length - 2, 2).ToString();
            }

            foreach (PresentationStatusRegister value in Enum.GetValues(typeof(PresentationStatusRegister)))
            {
                // Skips any zero member and keeps every member whose bits are all set in the
                // value, so a value with two flags set yields two texts.
                if (value != 0 && (value & currentEnum) == value)
                {
                    buffer.Append(ToString(value));
                }
            }
            // Each piece ends with ", ", so the last two characters are cut.
            return buffer.Remove(buffer.Length - 2, 2).ToString();
        }

        private static string ToString(PresentationStatusRegister value)
        {
            var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute));
            return string.Format("{0}, ", attribute != null ? attribute.Description : "");
        }
    }
}
