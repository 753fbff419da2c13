using System;
using ModbusDeviceInterfaces;

namespace ModbusFramework.Messages
{
	/// <summary>
	/// Instance is created to submit a write request to the driver
	/// </summary>
	public class ModbusWriteRequest : IModbusWriteRequest
	{
		// count of the number of messages ContinuousDataRequest objects created by the program
		private static ulong totalOperations = 0;

		/// <summary>
		/// Each Modbus request message is related to a transaction which spans one or more requests
		/// and zero or more response events
		/// </summary>
		public UInt64 TransactionId { get; private set; }

		/// <summary>
		/// Each Modbus request message instance has a unique operationId value
		/// </summary>
		public UInt64 OperationId { get; private set; }

		/// <summary>
		/// This is the request time
		/// </summary>
		public DateTime TimeStamp { get; private set; }

		/// <summary>
		/// The modbus origination function code, e.g. .read holding register is ModbusMessageType.ReadHolding, etc
		/// </summary>
		public ModbusMessageType MessageType { get; private set; }

		/// <summary>
		/// LD1..LD32 slave channel device address created in Service Wizard
		/// </summary>
		public byte SlaveAddress { get; set; }

		/// <summary>
		/// The serial channel on which the Modbus message will be sent.
		/// A concrete class based on IModbusResponseHandler specifies
		/// the comms channel to use, e.g. FT1
		/// </summary>
		public string ChannelName { get; set; }

		/// <summary>
		/// The modbus start address on the slave for the device
		/// </summary>
		public ushort StartAddress { get; set; }

		/// <summary>
		/// The data to be written beginning at the start address on the device
		/// </summary>
		public ushort[] DataToWrite { get; set; }

		/// <summary>
		/// Controls the interval between response reception on the Modbus master and the next request on this channel
		/// </summary>
		public ulong WaitIntervalMs { get; set; }

		/// <summary>
		/// Constructor for the main request
		/// </summary>
		/// <param name="transactionId">Set on instantiation to give a unique value across all requests in the driver</param>
		/// <param name="messageType">Modbus function code</param>
		public ModbusWriteRequest(UInt64 transactionId, ModbusMessageType messageType)
		{
			// This constructor leaves ChannelName null and StartAddress zero; the caller must set
			// ChannelName before queuing or the request is dropped.
			TransactionId = transactionId;
			// Static counter shared only by ModbusWriteRequest instances, separate from the one in
			// other request classes; the non-atomic increment can hand out duplicates under
			// concurrent construction.
			OperationId = ++totalOperations;
			MessageType = messageType;
			TimeStamp = DateTime.Now;
		}

		/// <summary>
		/// Constructor for the write holding register or write multiple registers request types
		/// </summary>
		/// <param name="transactionId">Set on instantiation to give a unique value across all requests in the driver</param>
		/// <param name="messageType">Modbus function code</param>
		/// <param name="slaveAddress">Modbus unit ID on the slave to be written to</param>
		/// <param name="startAddress">Modbus start register address to be written to</param>
		/// <param name="data"></param>
		public ModbusWriteRequest(UInt64 transactionId, ModbusMessageType messageType,
			byte slaveAddress, UInt16 startAddress, ushort[] data)
		{
			// ChannelName stays null here, so this overload suits callers that assign the channel
			// afterwards through the public setter.
			TransactionId = transactionId;
			OperationId = ++totalOperations;
			TimeStamp = DateTime.Now;

			MessageType = messageType;
			SlaveAddress = slaveAddress;
			StartAddress = startAddress;
			// DataToWrite keeps the caller's array without copying and without checking for null
			// or empty; its length sets how many registers get written from StartAddress.
			DataToWrite = data;
		}

		/// <summary>
		/// This is an overloaded constructor which permits setting up the write request through this
		/// constructor so that the callers object initialisation can take with a single-line, rather than several
		/// </summary>
		/// <param name="transactionId">Set on instantiation to give a unique value across all requests in the driver</param>
		/// <param name="messageType">Modbus function code</param>
		/// <param name="channelName">Identifier for the master associated with this request, e.g, COM1, COM,1 etc</param>
		/// <param name="slaveAddress">Modbus unit ID on the slave to be written to</param>
		/// <param name="startAddress">Modbus start register address to be written to</param>
		/// <param name="data"></param>
		public ModbusWriteRequest(UInt64 transactionId, ModbusMessageType messageType,
			string channelName, byte slaveAddress, UInt16 startAddress, ushort[] data)
		{
			// All three constructors stamp ids and time the same way; keep them in step if one
			// changes.
			TransactionId = transactionId;
			OperationId = ++totalOperations;
			TimeStamp = DateTime.Now;

			MessageType = messageType;
			ChannelName = channelName;
			SlaveAddress = slaveAddress;
			StartAddress = startAddress;
			DataToWrite = data;
		}
	}
}
