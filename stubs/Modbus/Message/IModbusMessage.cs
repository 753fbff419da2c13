// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
namespace Modbus.Message
{
    /// <summary>A Modbus request or response message.</summary>
    public interface IModbusMessage
    {
        byte FunctionCode { get; set; }

        byte SlaveAddress { get; set; }

        /// <summary>Slave address followed by the protocol data unit, without checksum.</summary>
        byte[] MessageFrame { get; }

        /// <summary>Function code followed by the message data.</summary>
        byte[] ProtocolDataUnit { get; }

        ushort TransactionId { get; set; }

        /// <summary>Fills the message from a received frame.</summary>
        void Initialize(byte[] frame);
    }
}
