/*
 * Defines the update failure reasons and an exception whose message is the reason's Description
 * text.
 */
using System;
using System.ComponentModel;

namespace PumpUpdater2
{
    public enum ErrorReason
    {
        [Description("Pump failed to change mode")]
        StatusChange,
        [Description("Unknown error")]
        Unknown,
        [Description("No reply from pump")]
        NoResponse
    }

    public class UpdaterExpection : Exception
    {
        public UpdaterExpection(ErrorReason reason) : base(Description(reason))
        {
            // Keeps the reason so callers can branch on it rather than on the message text.
            this.Reason = reason;
        }

        public ErrorReason Reason { get; }

        /// <summary>
        /// Finds the enum member's field by reflection and returns its Description text, or the
        /// member name when the field has no such attribute.
        /// </summary>
        public static string Description(ErrorReason currentEnum)
        {
            var field = currentEnum.GetType().GetField(currentEnum.ToString());
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (attribute == null)
            {
                return currentEnum.ToString();
            }
            else
            {
                return attribute.Description;
            }
        }
    }
}
