using System;
using Modbus.Device;
using Modbus;
using Common;
using ModbusMaster.Resources;
using SerialComms;
using SerialDeviceInterfaces;
using SystemLogger;
using Modbus.Message;

namespace ModbusMaster
{
   /// <summary>
    /// Notifications for modbus error
    /// when there are slave exceptions
    /// </summary>
    public enum ModbusErrorInfo
    {
        /// <summary>
        /// Values match the Modbus exception codes a slave returns, except NOT_SPECIFIED, which is
        /// used when no code applies.
        /// </summary>
        NOT_SPECIFIED = 0,
        ILLEGAL_FUNCTION = 1,
        ILLEGAL_DATA_ADDRESS = 0x02,
        ILLEGAL_DATA_VALUE = 0x03,
        SLAVE_DEVICE_FAILURE = 0x04,
        ACKNOWLEDGE = 0x05,
        SLAVE_DEVICE_BUSY = 0x06,
        NEGATIVE_ACK = 0x07,
        MEMORY_PARITY_ERROR = 0x08,
        NO_REPLY_FROM_SLAVE = 0x0B,
    }

    /// <summary>
    /// This class abstracts away the Modbus components for a Modbus Master, so that it can be changed
    /// at a later date, or developed into a Modbus Slave rather easily. If the system interface
    /// is changed from serial, then only the Init method should be changed
    /// </summary>
    public sealed class ModbusMasterWrapper : IModbusMaster, IDisposable
    {
        // These two somewhat coupled Modbus components represent a single Modbus master
        // on a multidrop serial interface
        private SerialPortWrapper _serialPort;
        private IModbusSerialMaster _master;
        private ISystemLogWrapper _logger;
        /// <summary>
        /// Static, so every wrapper instance in the process shares one lock and their bus traffic
        /// is serialised even across separate ports.
        /// </summary>
        private static object _lock = new object();

        private const byte WRITE_RECORD_CODE = 0x15;

        private const int RETRY_ATTEMPTS = 3;

        /// <summary>
        /// Each write is checked against this register limit before it is sent.
        /// </summary>
        private const int WRITE_MAX_NUM_REGISTERS = 120;

        public bool IsInit { get { return _init; } }

        public int BaudRate { get { return _serialPort.BaudRate; } set { _serialPort.BaudRate = value; } }

        /// <summary>
        /// Volatile because Close clears it outside the lock while other methods read it.
        /// </summary>
        private volatile bool _init;

        /// <summary>
        /// Create an instance of a ModbusMasterWrapper. This can then be initialised with parameters using Init
        /// </summary>
        /// <param name="logger">A System logger object</param>
        /// <param name="deviceInfo">Interface to retrieve important parameters of which channel and to which a
        /// device will be connected. This is to abstract away these infos from the hardware</param>
        public ModbusMasterWrapper(ISystemLogWrapper logger, ISerialDeviceInfo deviceInfo = null)
        {
            _logger = logger;

            if (deviceInfo != null)
            {
                Init(deviceInfo);
            }
        }

        public ModbusMasterWrapper()
        {
        }

        /// <summary>
        /// Initialise the Modbus Master
        /// </summary>
        /// <param name="deviceInfo">Interface to retrieve important parameters e.g. the Comm port to initiatilse on.
        /// Used to abstract away these parameters from the hardware</param>
        /// <returns>True if initialised. False otherwise.</returns>
        public bool Init(ISerialDeviceInfo deviceInfo)
        {
            // Closes any earlier port before opening a new one, so Init can be called again to
            // change settings.
            lock (_lock)
            {
                try
                {
                    if (_serialPort != null)
                    {
                        _serialPort.Close();
                    }
                    // set up a new serial interface
                    _serialPort = new SerialPortWrapper(deviceInfo.Channel, 
                        deviceInfo.BaudRate,
                        deviceInfo.DataBits, 
                        deviceInfo.Parity, 
                        deviceInfo.StopBits, 
                        _logger);

                    if (_serialPort.Open())
                    {
                        // and set up a Modbus master using the RTU protocol
                        CreateRtu(_serialPort);
                        // Set only after the RTU master exists, so callers that check _init never
                        // see a null _master.
                        _init = true;
                    }
                    else
                    {
                        _init = false;
                    }
                }
                catch (Exception)
                {
                    // Any failure during setup leaves the wrapper uninitialised instead of
                    // throwing to the caller.
                    _init = false;
                }
            }

            return _init;
        }

        /// <summary>
        /// Create an RTU Modbus master, based on a serial interface
        /// </summary>
        /// <param name="port"></param>
        private void CreateRtu(SerialPortWrapper port)
        {
            _master = ModbusSerialMaster.CreateRtu(port.Port);
            SetRetryAttempts(RETRY_ATTEMPTS);
        }

        /// <summary>
        /// Write Multiple Holding Registers a number of registers to a slave
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave</param>
        /// <param name="startAddress">Starting Holding register reference</param>
        /// <param name="data">The data to write</param>
        public void WriteRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            lock (_lock)
            {
                // When not initialised the write is skipped silently, with no exception and no
                // result.
                if (_init)
                {
                    // Function Code 0x10
                    _master.WriteMultipleRegisters(slaveAddress, startAddress, data);
                }
            }
        }

        /// <summary>
        /// Write Multiple Holding Registers a number of registers to a slave
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave</param>
        /// <param name="regAddress">Starting Holding register reference</param>
        /// <param name="data">The data to write</param>
        /// <returns>TRue if data written, False otherwise</returns>
        public bool WriteHoldingRegisters(byte slaveAddress, ushort regAddress, ushort[] data)
        {
            bool writeOk = false;
             
            // When not initialised this returns false without checking the data.
            if (_init)
            {
                // check data
                if(data == null || data.Length == 0)
                {
                    throw new ModbusMasterException(ResourceStrings.WriteDataEmpty, ModbusErrorInfo.NOT_SPECIFIED);
                }

                // limit the number of registers per write
                if (data.Length > WRITE_MAX_NUM_REGISTERS)
                {
                    throw new ModbusMasterException(ResourceStrings.WriteDataOutOfRange, ModbusErrorInfo.NOT_SPECIFIED);
                }

                // The lock is taken only after validation, so bad input throws without waiting on
                // other bus traffic.
                lock (_lock)
                {
                    try
                    {
                        // Function Code 0x10
                        _master.WriteMultipleRegisters(slaveAddress, regAddress, data);
                        writeOk = true;
                    }
                    catch (Exception ex)
                    {
                        throw new ModbusMasterException(ResourceStrings.WriteRegistersException, ex, ModbusErrorInfo.NOT_SPECIFIED);
                    }
                }
            }

            return writeOk;
        }

        /// <summary>
        ///     Reads the contents of a contiguous block of holding
        ///     registers in a remote device and returns the result.
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave</param>
        /// <param name="startAddress">Starting ref of the register</param>
        /// <returns>The value read</returns>
        public ushort ReadHoldingRegister(byte slaveAddress, ushort startAddress)
        {
            // Throws MasterNotInitialised when not initialised; otherwise returns the single
            // register read.
            ushort[] data = new ushort[1];

            lock (_lock)
            {
                if (_init)
                {
                    try
                    {
                        data = _master.ReadHoldingRegisters(slaveAddress, startAddress, 1);
                    }
                    catch (SlaveException modbusX)
                    {
                        ModbusErrorInfo info = DecodeSlaveExceptionCode(modbusX.SlaveExceptionCode);
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, modbusX, info);
                    }
                    catch (Exception ex)
                    {
                        // Any failure that is not a slave error reply, such as a timeout, is
                        // reported as no reply from the slave.
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, ex, ModbusErrorInfo.NO_REPLY_FROM_SLAVE);
                    }
                }
                else
                {
                    // Reads throw when uninitialised, whereas the write methods return quietly.
                    throw new ModbusMasterException(ResourceStrings.MasterNotInitialised, ModbusErrorInfo.NOT_SPECIFIED);
                }
            }

            return data[0];
        }

        /// <summary>
        ///     Reads the contents of a contiguous block of input
        ///     registers in a remote device and return the results
        ///     as an array.
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave</param>
        /// <param name="startAddress">Starting ref of the registers</param>
        /// <param name="length">The number of registers</param>
        /// <returns>The values read</returns>
        public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort length)
        {
            // Replaced by the library's result on success; returned only if no exception is
            // thrown.
            ushort[] data = new ushort[1];

            lock (_lock)
            {
                if (_init)
                {
                    try
                    {
                        data = _master.ReadInputRegisters(slaveAddress, startAddress, length);
                    }
                    catch (SlaveException modbusX)
                    {
                        ModbusErrorInfo info = DecodeSlaveExceptionCode(modbusX.SlaveExceptionCode);
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, modbusX, info);
                    }
                    catch (Exception ex)
                    {
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, ex, ModbusErrorInfo.NO_REPLY_FROM_SLAVE);
                    }
                }
                else
                {
                    throw new ModbusMasterException(ResourceStrings.MasterNotInitialised, ModbusErrorInfo.NOT_SPECIFIED);
                }
            }
            return data;
        }

        /// <summary>
        ///     Reads the contents of a contiguous block of holding
        ///     registers in a remote device and return the results
        ///     as an array.
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave. Starting ref of the registers.</param>
        /// <param name="length">The number of registers</param>
        /// <returns>The values read</returns>
        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort length)
        {
            ushort[] data = new ushort[1];

            lock (_lock)
            {
                if (_init)
                {
                    try
                    {
                        data = _master.ReadHoldingRegisters(slaveAddress, startAddress, length);
                    }
                    catch (SlaveException modbusX)
                    {
                        ModbusErrorInfo info = DecodeSlaveExceptionCode(modbusX.SlaveExceptionCode);
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, modbusX, info);
                    }
                    catch (Exception ex)
                    {
                        throw new ModbusMasterException(ResourceStrings.ReadRegistersException, ex, ModbusErrorInfo.NO_REPLY_FROM_SLAVE);
                    }
                }
                else
                {
                    throw new ModbusMasterException(ResourceStrings.MasterNotInitialised, ModbusErrorInfo.NOT_SPECIFIED);
                }
            }

            return data;
        }
      
        /// <summary>
        ///     Writes the contents of a contiguous block of file registers to a remote device and returns the result.
        /// </summary>
        /// <param name="slaveAddress">Address of the Modbus slave</param>
        /// <param name="fileNumber">The number of the file</param>
        /// <param name="recordNumber">The number of the record to write</param>
        /// <param name="newValues">The new values</param>
        /// <returns>The frame of the response</returns>
        public byte[] WriteFileRecord(byte slaveAddress, ushort fileNumber, ushort recordNumber, byte[] newValues)
        {
            try
            {
                int valuesLengthBytes = newValues.Length;

                // build message
                byte[] message = new byte[10 + valuesLengthBytes];
                message[0] = slaveAddress;
                message[1] = WRITE_RECORD_CODE;
                // Byte count covers the 7 sub-request header bytes plus the data, e.g. 4 data
                // bytes give 11.
                message[2] = (byte)(7 + newValues.Length); // (2 * sub-requests) + data length

                // sub-request 1
                message[3] = 6;
                ByteArrayConverter.FromU16(fileNumber, message, 4, true);
                ByteArrayConverter.FromU16(recordNumber, message, 6, true);
                // Record length counts 16-bit registers, so an odd byte count is rounded down,
                // e.g. 5 bytes give 2.
                ByteArrayConverter.FromLong(valuesLengthBytes / 2, message, 8, 2, true);

                // data
                Array.Copy(newValues, 0, message, 10, valuesLengthBytes); 

                // create custom message
                ModbusCustomMessage request = new ModbusCustomMessage(message)
                {
                    SlaveAddress = slaveAddress,
                    FunctionCode = WRITE_RECORD_CODE
                };

                // call modbus interface
                ModbusCustomMessage response;
                lock (_lock)
                {
                    response = _master.ExecuteCustomMessage<ModbusCustomMessage>(request);
                }

                // The response frame is returned without its two checksum bytes.
                return response.MessageFrame;
            }
            catch (Exception ex)
            {
                // Every failure here, including a slave error reply, is wrapped without a decoded
                // reason.
                throw new ModbusMasterException(ResourceStrings.WriteFileRecordException, ex, ModbusErrorInfo.NOT_SPECIFIED);
            }
        }

        /// <summary>
        /// Close the port interface
        /// </summary>
        public void Close()
        {
            // Cleared before taking the lock so new calls stop using the port while a call in
            // progress finishes.
            _init = false;

            lock (_lock)
            {
                try
                {
                    if (_serialPort != null)
                    {
                        _serialPort.Dispose();
                        _serialPort = null;
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disposing is the same as Close, and is safe to repeat because the port reference is
        /// cleared.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Convert Modbus error codes to enumerated values, and provides a -more specific- reason for
        /// the modbus exception arising.
        /// </summary>
        /// <param name="errorCode">The exception code from the remote slave</param>
        /// <returns>A more specific reason for the exception</returns>
        private static ModbusErrorInfo DecodeSlaveExceptionCode(byte errorCode)
        {
            ModbusErrorInfo info = ModbusErrorInfo.NOT_SPECIFIED;

            // Only the listed codes are mapped; 0x01, 0x04, 0x07, 0x08 and unknown codes all
            // become NOT_SPECIFIED.
            switch (errorCode)
            {
                case 0x02:
                    info = ModbusErrorInfo.ILLEGAL_DATA_ADDRESS;
                    break;
                case 0x03:
                    info = ModbusErrorInfo.ILLEGAL_DATA_VALUE;
                    break;
                case 0x05:
                    info = ModbusErrorInfo.ACKNOWLEDGE;
                    break;
                case 0x06:
                    info = ModbusErrorInfo.SLAVE_DEVICE_BUSY;
                    break;
                case 0x0B:
                    info = ModbusErrorInfo.NO_REPLY_FROM_SLAVE;
                    break;
                case 0x04:
                default:
                    break;
            }

            return info;
        }

        /// <summary>
        /// Sets the ReadTimeout property of the underlying Transport object that the Master is using
        /// </summary>
        /// <param name="timeoutMs"></param>
        public void SetReadTimeoutMs(int timeoutMs)
        {
            try
            {
                // Before a successful Init, _master is null and the failure is logged rather than
                // thrown.
                _master.Transport.ReadTimeout = timeoutMs;
            }
            catch (Exception e)
            {
                _logger.Warn("Problem setting read timeout: " + e);
            }
        }

        /// <summary>
        /// Sets the Retries property of the underlying Transport object the the Master
        /// is using
        /// </summary>
        /// <param name="retries"></param>
        public void SetRetryAttempts(int retries)
        {
            try
            {
                // Called from CreateRtu, so each new RTU master starts with RETRY_ATTEMPTS
                // retries.
                _master.Transport.Retries = retries;
            }
            catch (Exception e)
            {
                _logger.Warn("Problem setting retry atempts: " + e);
            }
        }
    }
}
