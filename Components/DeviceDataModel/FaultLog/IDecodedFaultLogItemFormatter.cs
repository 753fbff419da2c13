/*
 * Declares the text settings a fault-log formatter exposes: labels for booleans and system status,
 * numeric format strings, and tab and column layout. Implementations must also support cloning
 * through ICloneable.
 */
using System;

namespace DeviceDataModel.FaultLog
{
    /// <summary>
    /// Both enums here have no access modifier, so they are internal to this assembly.
    /// </summary>
    enum DecodedFaultLogItemSystemStatus
    {
        OK = 0x00,
        NotOK = 0x01,
    }

    enum DecodedFaultLogItemValueType
    {
        NoValue,
        Boolean,
        Int,
        UShort,
        SystemStatus,
        DisplayValue,
    }

    public interface IDecodedFaultLogItemFormatter : ICloneable
    {
        string BooleanFalseValue { get; }

        string BooleanTrueValue { get; }

        string ByteFormat { get; }

        string IntFormat { get; }

        string UShortFormat { get; }

        string UShortHexFormat { get; }

        string UIntFormat { get; }

        string SystemStatusOKValue { get; }

        string SystemStatusNotOKValue { get; }

        string ScaledValueFormat { get; }

        bool UseTabs { get; }

        int TabSize { get; }

        bool IndentSubproperties { get; }

        /// <summary>
        /// Column positions are plain integers, and the interface sets no range on them.
        /// </summary>
        int IndentSubpropertiesToColumn { get; }

        int ColumnForSubpropertyHexValues { get; }

        int ColumnForSubpropertyRawValues { get; }

        int ColumnForRawValues { get; }

        int ColumnForDisplayValues { get; }
    }
}
