// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
using System;

namespace Modbus
{
    /// <summary>Thrown when a slave answers with an exception response (function code | 0x80).</summary>
    public class SlaveException : Exception
    {
        public SlaveException(byte functionCode, byte slaveExceptionCode)
            : base(string.Format("Slave returned exception code {0} for function code {1}.",
                slaveExceptionCode, functionCode))
        {
            SlaveExceptionCode = slaveExceptionCode;
        }

        /// <summary>The exception code the slave returned.</summary>
        public byte SlaveExceptionCode { get; private set; }
    }
}
