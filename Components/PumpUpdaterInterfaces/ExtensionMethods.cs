/*
 * Defines the error reasons reported during pump updates and converts each to readable text.
 * Description finds the DescriptionAttribute on the enum field whose name matches the value's
 * ToString result, and falls back to that name when the field has no attribute.
 */
using System;

using System.ComponentModel;

namespace PumpUpdaterInterfaces
{
    public enum ErrorReason
    {
        [DescriptionAttribute("")]
        NoError,
        [DescriptionAttribute("No reply from pump")]
        NoReply,
        [DescriptionAttribute("Pump communication error")]
        IncorrectMessage,
        [DescriptionAttribute("Pump failed to change mode")]
        StatusChange,
        [DescriptionAttribute("Pump reported error with program/data memory")]
        FlashError,
        [DescriptionAttribute("No reply from pump after flash complete")]
        NoReplyFlashComplete,
        [DescriptionAttribute("Problem with serial port")]
        NoComPort,
        [DescriptionAttribute("Pump software update checksum failure")]
        FlashUpdateChecksumFailed,
        [DescriptionAttribute("Failed to find software file to update")]
        FailedToFindSoftwareFileToUpdate,
        [DescriptionAttribute("Error during initial update preparation")]
        ErrorDuringBeginUpdate,
        [DescriptionAttribute("Error during post-update processing")]
        ErrorDuringEndUpdate,
        [DescriptionAttribute("Pump software update failed")]
        UpdateProcessStateError,
        // Other names the updaters and scanners use for the reasons above.
        NoResponse = NoReply,
        /// <summary>
        /// Each alias has the same value as its target, so the two compare equal. ToString on such
        /// a value may return any name that carries that value, and alias fields have no
        /// DescriptionAttribute.
        /// </summary>
        NullResponse = IncorrectMessage,
        ErrorReply = IncorrectMessage,
        ModbusProtocol = IncorrectMessage,
        StatusReadError = StatusChange,
        Uploader_Internal = StatusChange,
        WriteFlashErase = FlashError,
        NoAccessToUSBState = NoComPort,
        FileCorrupt = FlashUpdateChecksumFailed,
        NoFile = FailedToFindSoftwareFileToUpdate,
        Internal = ErrorDuringBeginUpdate,
        InitializationError = ErrorDuringBeginUpdate,
        UpdateFinishingError = ErrorDuringEndUpdate,
    }
    public static class ExtensionMethods
    {
        /// <summary>
        /// The value must be a named member. For an undefined value such as (ErrorReason)99,
        /// ToString gives "99", GetField returns null and GetCustomAttribute throws
        /// ArgumentNullException.
        /// </summary>
        public static string Description(this PumpUpdaterInterfaces.ErrorReason currentEnum)
        {
            DescriptionAttribute attr = (DescriptionAttribute)Attribute.GetCustomAttribute(currentEnum.GetType().GetField(currentEnum.ToString()), typeof(DescriptionAttribute));
            // A null attribute means the matched field carries none, as with an alias name, so the
            // enum name is returned instead.
            if (attr == null)
            {
                return currentEnum.ToString();
            }
            return attr.Description;
        }
    }
}
