using Common;
using Modbus.Message;
using System;

namespace ModbusMaster
{
    /// <summary>
    /// Message type passed to NModbus's custom-message path so a Write File Record request can be
    /// sent and its raw response frame read back.
    /// </summary>
    internal class ModbusCustomMessage : IModbusMessage, IModbusMessageRtu
    {
        // The checksum field is two bytes in a RTU message
        private const int CHECKSUM_LENGTH = 2;

        // The field values of a message
        private byte _slaveAddress;
        private byte[] _messageFrame;
        private byte[] _protocolDataUnit;
        private byte _functionCode;

        private ushort _transactId;         
        private byte[] _frame;

        /// <summary>
        /// Function code of the message.
        /// </summary>
        public byte FunctionCode
        {
            get { return _functionCode; }
            set { _functionCode = value; }
        }
        
        /// <summary>
        /// Slave address of the message.
        /// </summary>
        public byte SlaveAddress
        {
            get { return _slaveAddress; }
            set { _slaveAddress = value; }
        }

        /// <summary>
        /// Frame of modbus message (response).
        /// </summary>
        public byte[] MessageFrame
        {
            get { return GetMessageFrame(); }
        }

        /// <summary>
        /// Protocol data unit of the message.
        /// </summary>
        public byte[] ProtocolDataUnit
        {
            get { return GetProtocolDataUnit(); }
        }

        /// <summary>
        /// Modbus TCP transaction id.
        /// </summary>
        public ushort TransactionId
        {
            get { return _transactId; }
            set { _transactId = value;  }
        }
       

        public Func<byte[], int> RtuBytesRemaining
        {
            get
            {
                return GetBytesRemaining;
            }
        }


        /// <summary>
        /// Return the quantity of bytes which are remaing before the message
        /// frame is complete
        /// </summary>
        public int GetBytesRemaining(byte[] bytes)
        {
          // Reads a static count set by the last InitMessageFrame on any instance, so concurrent
          // messages share it; two is added back for the checksum bytes the frame excludes.
          return _responseBytesRemaining - bytes.Length + CHECKSUM_LENGTH;
        }

        /// <summary>
        /// Receives the full response frame; the last two bytes are the checksum and are dropped
        /// before parsing, so a frame shorter than two bytes throws.
        /// </summary>
        public void Initialize(byte[] frame)
        {
            _frame = frame;
            int length = frame.Length - CHECKSUM_LENGTH;
            var frameClone = new byte[length];
            // Only the copy without checksum is parsed; the untrimmed frame is kept separately in
            // _frame.
            Array.Copy(frame,frameClone, length);
            InitMessageFrame(frameClone);
        }

      
        #region ctor

        /// <summary>
        /// Creates a new ModbusMessage instance.
        /// </summary>
        public ModbusCustomMessage()
        { }

        /// <summary>
        /// Create a new ModbusMessage object from a Modbus frame.
        /// </summary>
        /// <param name="messageFrame">ADU of modbus message.</param>
        public ModbusCustomMessage(byte[] messageFrame)
        {
            InitMessageFrame(messageFrame);
        }

        #endregion

        /// <summary>
        /// Needs at least two bytes, since slave address and function code are read by index; a
        /// one-byte frame gives an empty PDU and a shorter one throws.
        /// </summary>
        private void InitMessageFrame(byte[] messageFrame)
        {
            _slaveAddress = messageFrame[(byte)ResponseFields.SlaveAddress];
            _functionCode = messageFrame[(byte)ResponseFields.FunctionCode];

            _messageFrame = new byte[messageFrame.Length];
            // The PDU is the frame minus its leading slave address byte, e.g. a 12-byte frame
            // gives an 11-byte PDU.
            _protocolDataUnit = new byte[messageFrame.Length - 1];

            Array.Copy(messageFrame, _messageFrame, messageFrame.Length);
            Array.Copy(messageFrame, 1, _protocolDataUnit, 0, messageFrame.Length - 1);

            // Overwrites the shared static remaining count with this frame's length, so the next
            // GetBytesRemaining on any instance uses this value.
            _responseBytesRemaining =_messageFrame.Length;
        }

        #region private members

        private byte[] GetMessageFrame()
        {
            return _messageFrame;
        }

        private byte[] GetProtocolDataUnit()
        {
            return _protocolDataUnit;
        }


        #endregion

        // The number of byte reamining for a response message
        private static int _responseBytesRemaining = 138;
    }

}
