using System.Collections.Generic;
using ModbusDeviceInterfaces;
using ModbusFramework.Transactions;
using ModbusMaster;
using SerialDeviceInterfaces;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// Interface declaring read, write, query and control methods to manipulate a keyed dictionary whose
	/// entries contain collections keyed active serial communications parameters.
	///  This allows us to manage serial channel data on a per-channel basis...
	/// </summary>
	public interface IDriverDataManager
	{
		/// <summary>
		/// Initialise serial communications over a nominated channel using the specified serial port parameters
		/// </summary>
		/// <param name="serialDeviceInfo">Serial port parameters to initialise the comms channel</param>
		/// <param name="deviceAddress">This is the modbus end-device device address on the serial channel specified</param>
		bool InitCommsDataEntry(ISerialDeviceInfo serialDeviceInfo, ushort deviceAddress);

		/// <summary>
		/// Close the serial communications on the nominated serial channel
		/// </summary>
		bool CloseChannel(string channelName);

		/// <summary>
		/// Close all serial communications channels
		/// </summary>
		void Close();

		/// <summary>
		/// Get the ModbusMaster serial port control object on the specified serial port
		/// </summary>
		IModbusMaster GetMaster(string channelName);

		/// <summary>
		/// Return all communication channels whose association has been registered - i.e. the keys for the opened channels
		/// </summary>
		ICollection<IDriverCommsData> GetCommsDataEntries();

		/// <summary>
		/// Get the TransactionManager object associated with the specified serial port - maintains the active transaction
		/// and the queue of transactions on the serial channel specified
		/// </summary>
		ITransactionManager GetTransactionManager(string channelName);


		/// <summary>
		/// Start a new transaction on the specified serial port
		/// </summary>
		/// <param name="channelName">Start a trasaction on this serial port</param>
		/// <param name="transaction">The object representing the transaction - sets of instantaneous requests which may 
        /// yield asynchronous responses/response events (convenience packaging)</param>
		void StartTransaction(string channelName, ITransaction transaction);

		/// <summary>
		/// Externally called to mark the end of a transaction (belonging to a specified serial port)
		/// </summary>
		/// <param name="channelName">Serial port on the Modbus application/device</param>
		/// <param name="transactionId">Unique ID used to identify the transaction and the transaction's requests over the serial comms channel</param>
		void EndTransaction(string channelName, ulong transactionId);

		/// <summary>
		/// Get the ITransaction object identified by the specified serial port and transaction ID
		/// </summary>
		/// <param name="channelName">Serial port (of those configured) on the Modbus application or device</param>
		/// <param name="transactionId">The unique ID used to identify the transaction and the transaction's requests over the serial comms channel</param>
		/// <returns></returns>
		ITransaction FindTransaction(string channelName, ulong transactionId);

		/// <summary>
		/// Stand-alone requests that do not initiate, or are not part of, a particular transaction.
		/// Examples of these are data write requests from the service requesting the driver set an operational parameter for the device
		/// in which the driver is in or during initialisation as described above.
		/// </summary>
		void AddModbusRequest(IModbusRequest request);
	}
}
