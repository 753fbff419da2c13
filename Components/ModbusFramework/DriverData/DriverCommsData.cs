using SerialDeviceInterfaces;
using ModbusFramework.Transactions;
using ModbusMaster;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// A class that aggregates together an instance of each of the two main objects that need to be created
	/// for a serial channel to make it work. Additionally there are some fields used to model device related information
	/// </summary>
	public class DriverCommsData : IDriverCommsData
	{
		/// <summary>
		/// This is the "device" connected to the specified serial comms channel
		/// </summary>
		public ISerialDeviceInfo DeviceInfo { get; private set; }

		/// <summary>
		/// This keeps track of the current transaction as it adds objects of class ModbusMessage
		/// to the message queue associated with the instance
		/// </summary>
		public ITransactionManager TransactionManager { get; private set; }

		/// <summary>
		/// This handles the serial communications session using SystemModbusMaster instance
		/// including sending of messages and the subsequent response
		/// </summary>
		public IModbusMaster Master { get; private set; }

		/// <summary>
		/// ModbusMaster depends on IDriverCommsDataDictionary to handle per-channel mapping of IDriverCommsData items to a serial session
		/// </summary>
		/// <param name="deviceInfo">This is the "device" connected to the specified serial comms channel</param>
		/// <param name="transactionManager">This keeps track of the current transaction as it adds objects of class ModbusMessage
		/// to the message queue associated with the instance</param>
		/// <param name="master">This handles the serial communications session using SystemModbusMaster instance
		/// including sending of messages and the subsequent response</param>
		/// <param name="deviceAddress">Address of the local device on the serial link or cable. Analogous of IP address for Ethernet</param>
		public DriverCommsData(ISerialDeviceInfo deviceInfo, ITransactionManager transactionManager, IModbusMaster master, ushort deviceAddress)
		{
			// None of the arguments is checked; a null transaction manager or master fails later
			// when the channel is closed.
			DeviceInfo = deviceInfo;
			TransactionManager = transactionManager;
			Master = master;
			// DeviceAddress stays settable after construction, unlike the other members, so the
			// address can change without rebuilding the entry.
			DeviceAddress = deviceAddress;
		}

		public ushort DeviceAddress { get; set; }
	}
}
