using System;
using ModbusMaster;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework.Messages;

namespace ModbusFramework
{
	/// <summary>
	/// This interface defines the set of messages supported by the driver based on Modbus
	/// </summary>
	public interface IModbusMessageSender
	{
		/// <summary>
		/// The number of comms errors on a channel has exceeded a threshold
		/// </summary>
		event Action<uint, uint> ExceededDeviceErrorCount;

		/// <summary>
		/// Implement this function to send a Func 3 Read Holding Registers
		/// </summary>
		/// <param name="master">Enables use of Modbus serial methods</param>
		/// <param name="request">The Modbus request to be sent</param>
		/// <param name="responseHandler">The response handler to be used for the request</param>
		void ReadHoldingRegister(IModbusMaster master, IModbusReadRequest request, IModbusResponseHandler responseHandler);

		/// <summary>
		/// Implement this function to send a Func 4 Read InputRegisters
		/// </summary>
		/// <param name="master">Enables use of Modbus serial session methods</param>
		/// <param name="request">The Modbus request to be sent - creates the reuqest... and assigned a transaction</param>
		/// <param name="responseHandler">The response handler to be used for the request</param>
		void ReadInputRegisters(IModbusMaster master, IModbusReadRequest request, IModbusResponseHandler responseHandler);

		/// <summary>
		/// Implement this fucntion to send a Func 16 Write multiple Holding Registers message - Presets Registers/Preset Multiple Regs 
		/// </summary>
		/// <param name="master">Enables use of Modbus serial methods</param>
		/// <param name="request">The write request object - creates the modbus request message</param>
		/// <param name="responseHandler">The write message response handler</param>
		void WriteHoldingRegisters(IModbusMaster master, IModbusWriteRequest request, IModbusResponseHandler responseHandler);

		/// <summary>
		/// Implement this fucntion to send a Func 21 Write Files message - Presets Registers/Preset Multiple Regs 
		/// </summary>
		/// <param name="master">Enables use of Modbus serial methods</param>
		/// <param name="request">The write request object - creates the modbus request message</param>
		/// <param name="responseHandler">The write message response handler</param>
		void WriteFileRecord(IModbusMaster master, ModbusWriteFileRecord request, IModbusResponseHandler responseHandler);

		/// <summary>
		/// Repeatedly ask the modbus message sender for the current communications error status
		/// </summary>
		/// <param name="statusAvailableHandler"></param>
		void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
	}
}
