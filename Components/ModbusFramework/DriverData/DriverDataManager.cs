using ModbusDeviceInterfaces;
using ModbusFramework.Master;
using ModbusFramework.Transactions;
using ModbusMaster;
using SerialDeviceInterfaces;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// This class manages serial session data and the channel dictonary, encapsulating the driver's data
	/// </summary>
	public class DriverDataManager : IDriverDataManager
	{
		// a manager class that wraps a thread-safe dictionary and provides CRUD access to the dictionary associated
		// with this class
		private IDriverCommsDataDictionary _dataDictionary;
		// factory class to create ModbusMaster instances
		private IModbusMasterFactory _modbusMasterFactory;

		/// <summary>
		/// Initialise a serian session...
		/// </summary>
		/// <param name="serialDeviceInfo">Contains parameters to open and configure a serial comms session and channel</param>
		/// <param name="deviceAddress">Address of the local device on the serial link or cable. Analogous of IP address for Ethernet</param>
		/// <returns></returns>
		public bool InitCommsDataEntry(ISerialDeviceInfo serialDeviceInfo, ushort deviceAddress)
		{
			var success = false;
			if (serialDeviceInfo != null && !string.IsNullOrEmpty(serialDeviceInfo.Channel))
			{
				//if a comms channel has already been established, close it first
				if (_dataDictionary.ContainsChannel(serialDeviceInfo.Channel))
				{
					// A re-init replaces the existing session: the old master is closed before the
					// new one opens, since both would otherwise claim the same port.
					CloseChannel(serialDeviceInfo.Channel);
				}

				//Create a new instance of ModbusMaster and initialize it.  Initialize opens the
				//serial port channel and waits for the user to add a request to read or write.
				var modbusMaster = _modbusMasterFactory.GetModbusMaster();
				// The entry is registered only if Init succeeds; on failure the method returns
				// false, nothing is added, and any earlier session on this channel is already
				// closed.
				success = modbusMaster.Init(serialDeviceInfo);
				if (success)
				{
					//Create a Transaction Manager to hold the current transaction and the transaction queue
					//for this channel.  Arguments are
					//  500 - the time between transactions in milliseconds
					//  7000 - the modbus response timeout in milliseconds
					//  60000 - maximum time to hold a transaction active in the queue
					//          (60 seconds should be adequate given that short messages have 7 seconds & there may be a few messages)
					_dataDictionary.InitCommsDataEntry(serialDeviceInfo.Channel,
						new DriverCommsData(serialDeviceInfo, new TransactionManager(500, 7000, 60000), modbusMaster, deviceAddress));
				}
			}
			return success;
		}

		/// <summary>
		/// Close a serial comms channel which has been previously started
		/// </summary>
		/// <param name="channelName">The comms channel to be shut down, eg. COM1</param>
		/// <returns>false if the channel was not found to exist</returns>
		public bool CloseChannel(string channelName)
		{
			var success = false;
			if (!string.IsNullOrEmpty(channelName))
			{
				success = _dataDictionary.CloseChannel(channelName);
			}
			return success;
		}

		/// <summary>
		/// Shut all serial communications channels which have been previously started
		/// </summary>
		public void Close()
		{
			_dataDictionary.Close();
		}

		/// <summary>
		/// Return the IModbusMaster object that manages the serial session for the specified channel
		/// </summary>
		/// <param name="channelName">Identfies the serial comms channel to be used, e.g. COM 8</param>
		public IModbusMaster GetMaster(string channelName)
		{
			return _dataDictionary.GetMaster(channelName);
		}

		/// <summary>
		/// Return all the communication channels whose association has been registered - i.e. the keys for the opened channels
		/// Up 32 serial comms channels may be specified for the driver (COM1... COM32)
		/// </summary>
		public System.Collections.Generic.ICollection<IDriverCommsData> GetCommsDataEntries()
		{
			return _dataDictionary.GetCommsDataEntries();
		}

		/// <summary>
		/// Return the ITransactionManager object that manages the serial session for the specified channel
		/// </summary>
		/// <param name="channelName">Identfies the serial comms channel to be used, e.g. COM 8</param>
		/// <returns></returns>
		public ITransactionManager GetTransactionManager(string channelName)
		{
			ITransactionManager result = null;
			if (!string.IsNullOrEmpty(channelName))
			{
				result = _dataDictionary.GetTransactionManager(channelName);
			}
			return result;
		}

		/// <summary>
		/// Add a transaction for this comms channel to be executed after a previously started one completes
		/// </summary>
		public void StartTransaction(string channelName, ITransaction transaction)
		{
			// Null transactions, empty channel names and channels with no session are all ignored
			// silently; the caller gets no signal that nothing was queued.
			if (transaction != null && !string.IsNullOrEmpty(channelName))
			{
				//add the transaction to a queue running on the comms channel
				GetTransactionManager(channelName)?.RegisterTransaction(transaction);
			}
		}

		/// <summary>
		/// End a serial transaction session...
		/// </summary>
		public void EndTransaction(string channelName, ulong transactionId)
		{
			if (!string.IsNullOrEmpty(channelName))
			{
				GetTransactionManager(channelName)?.EndTransaction(transactionId);
			}
		}

		/// <summary>
		/// Get a transaction object from the internal cache of TransactionManager instances
		/// </summary>
		/// <param name="channelName">Serial channel, e.g, COM1, COM2 -- used to select the TransactionManager</param>
		/// <param name="transactionId">UInt64 event log ID corresponding to the transaction</param>
		/// <returns></returns>
		public ITransaction FindTransaction(string channelName, ulong transactionId)
		{
			// Returns null both when the channel has no session and when the id is not found, so
			// callers cannot tell these apart.
			ITransaction transaction = null;
			var channelTransactionManager = GetTransactionManager(channelName);

			if (channelTransactionManager != null)
			{
				transaction = channelTransactionManager.FindTransaction(transactionId);
			}
			return transaction;
		}

		/// <summary>
		/// Submit read requests to the serial session regardless of a transaction having been started
		/// </summary>
		public void AddModbusRequest(IModbusRequest request)
		{
			//validate the message exists
			if (request != null)
			{
				// The request is routed by its own ChannelName; a null or unknown channel drops it
				// without notice.
				GetTransactionManager(request.ChannelName)?.AddOperationToTransaction(request);
			}
		}

		/// <summary>
		/// Heart of the application's driver is the DriverDataManager (singleton by design) and the per comms channel
		/// imeplemented using the Transaction Manager instances which handles per serial comms session envelopes for messages.
		/// Also of note is the IModbusMasterFactory factory class to create ModbusMaster instances encapsulating a serial communications session
		/// </summary>
		public DriverDataManager(IDriverCommsDataDictionary dataDictionary, IModbusMasterFactory modbusMasterFactory)
		{
			_dataDictionary = dataDictionary;
			_modbusMasterFactory = modbusMasterFactory;
		}
	}
}
