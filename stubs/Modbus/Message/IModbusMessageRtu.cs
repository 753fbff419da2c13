// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
using System;

namespace Modbus.Message
{
    /// <summary>A message that can tell how long its RTU response frame is.</summary>
    public interface IModbusMessageRtu : IModbusMessage
    {
        /// <summary>
        /// Given the first bytes of a response frame, returns how many more bytes remain,
        /// including the two checksum bytes.
        /// </summary>
        Func<byte[], int> RtuBytesRemaining { get; }
    }
}
