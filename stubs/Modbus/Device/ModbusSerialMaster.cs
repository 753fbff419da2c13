// Stand-in for the NModbus-style Modbus master API (not served on the package registry),
// written for this project.
using System;
using System.IO;
using System.IO.Ports;
using Modbus.Message;

namespace Modbus.Device
{
    /// <summary>Modbus RTU master on a serial port. Not thread-safe; callers serialise access.</summary>
    public class ModbusSerialMaster : IModbusSerialMaster
    {
        private const byte ReadHoldingRegistersCode = 3;
        private const byte ReadInputRegistersCode = 4;
        private const byte WriteMultipleRegistersCode = 16;

        private readonly ModbusSerialTransport _transport;

        private ModbusSerialMaster(ModbusSerialTransport transport)
        {
            _transport = transport;
        }

        public ModbusSerialTransport Transport
        {
            get { return _transport; }
        }

        /// <summary>Creates an RTU master on an already opened serial port.</summary>
        public static ModbusSerialMaster CreateRtu(SerialPort serialPort)
        {
            return new ModbusSerialMaster(new ModbusSerialTransport(serialPort));
        }

        /// <summary>
        /// Unlike NModbus, which throws ArgumentException outside 1 to 125 points, this stub has no
        /// range check; from 128 points the expected byte count passes 255, so the comparison with
        /// response[2] always fails with an IOException.
        /// </summary>
        public ushort[] ReadHoldingRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return ReadRegisters(ReadHoldingRegistersCode, slaveAddress, startAddress, numberOfPoints);
        }

        public ushort[] ReadInputRegisters(byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            return ReadRegisters(ReadInputRegistersCode, slaveAddress, startAddress, numberOfPoints);
        }

        /// <summary>
        /// Unlike NModbus, which throws ArgumentException for an empty array or more than 123
        /// registers, this stub does not check data's length.
        /// </summary>
        public void WriteMultipleRegisters(byte slaveAddress, ushort startAddress, ushort[] data)
        {
            byte[] request = new byte[7 + data.Length * 2];
            request[0] = slaveAddress;
            request[1] = WriteMultipleRegistersCode;
            PutUInt16(request, 2, startAddress);
            PutUInt16(request, 4, (ushort)data.Length);
            request[6] = (byte)(data.Length * 2);
            for (int i = 0; i < data.Length; i++)
            {
                PutUInt16(request, 7 + i * 2, data[i]);
            }

            // The normal response echoes address, function, start and count: 8 bytes with CRC.
            _transport.Exchange(request, head => 8 - head.Length);
        }

        public T ExecuteCustomMessage<T>(IModbusMessage request) where T : IModbusMessage, new()
        {
            T response = new T();
            IModbusMessageRtu rtu = response as IModbusMessageRtu;
            if (rtu == null)
            {
                throw new ArgumentException("Response type must implement IModbusMessageRtu.");
            }

            byte[] frame = _transport.Exchange(request.MessageFrame, rtu.RtuBytesRemaining);
            response.Initialize(frame);
            return response;
        }

        private ushort[] ReadRegisters(byte functionCode, byte slaveAddress, ushort startAddress, ushort numberOfPoints)
        {
            byte[] request = new byte[6];
            request[0] = slaveAddress;
            request[1] = functionCode;
            PutUInt16(request, 2, startAddress);
            PutUInt16(request, 4, numberOfPoints);

            // Response: address, function, byte count, data, CRC.
            byte[] response = _transport.Exchange(request, head => 3 + head[2] + 2 - head.Length);

            if (response[2] != numberOfPoints * 2)
            {
                throw new IOException(string.Format(
                    "Response byte count {0} does not match {1} registers requested.", response[2], numberOfPoints));
            }

            ushort[] registers = new ushort[numberOfPoints];
            for (int i = 0; i < numberOfPoints; i++)
            {
                registers[i] = (ushort)((response[3 + i * 2] << 8) | response[4 + i * 2]);
            }
            return registers;
        }

        private static void PutUInt16(byte[] buffer, int offset, ushort value)
        {
            buffer[offset] = (byte)(value >> 8);
            buffer[offset + 1] = (byte)value;
        }
    }
}
