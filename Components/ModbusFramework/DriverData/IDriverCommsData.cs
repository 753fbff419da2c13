using Common;
using SerialDeviceInterfaces;
using ModbusFramework.Transactions;
using ModbusMaster;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// Interface defining the aggregation of the two main objects used to manage serial session data:
	/// ModbusMaster and TransactionManager
	/// </summary>
	public interface IDriverCommsData
	{
		/// <summary>
		/// This is the "device" connected to the specified serial comms channel
		/// </summary>
		ISerialDeviceInfo DeviceInfo { get; }
		
		/// <summary>
		/// This keeps track of the current transaction as it adds objects of class ModbusMessage
		/// to the message queue associated with the instance
		/// </summary>
		ITransactionManager TransactionManager { get; }

		/// <summary>
		/// This handles the serial communications session using SystemModbusMaster instance
		/// including sending of messages and the subsequent response
		/// </summary>
		IModbusMaster Master { get; }

		/// <summary>
		/// This is the device address on the serial connection or bus associated with
		/// this IDriverCommsData entry
		/// </summary>
		ushort DeviceAddress { get; set; }
	}
}
