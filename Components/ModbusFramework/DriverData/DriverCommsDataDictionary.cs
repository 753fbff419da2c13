using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Configuration;
using ModbusFramework.Resources;
using ModbusFramework.Transactions;
using ModbusMaster;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// This class aggregates two key object instances along with the configuration data for the modbus serial session
	/// </summary>
	public class DriverCommsDataDictionary : IDriverCommsDataDictionary
	{
		// default serial channel read from the application configuration
		private string _defaultSerialChannel;
		// default pump variant read from the application configuration
		private string _defaultPumpVariantId;

		/// <summary>
		/// Constructor that initialises a dictionary that can be modified in a thread-safe way - for example
		/// we want to Open and Close Modbus channels as well as query the it for the relevant object instances
		/// to be used in the context of one or more serial sessions (each independent of one another).
		/// So with multiple threads in the soup we have to control access... first guy in does an R/W to the dictionary...
		/// </summary>
		public DriverCommsDataDictionary()
		{
			// The field is exposed as IDictionary, so Remove and the indexer used below are not
			// the concurrent TryRemove or TryGetValue operations; a contains check followed by a
			// lookup can still race with a close.
			DataDictionary = new ConcurrentDictionary<string, IDriverCommsData>();
			// Missing appSettings keys give null here; neither default is used elsewhere in this
			// class.
			_defaultSerialChannel = ConfigurationManager.AppSettings[ResourceStrings.DefaultSerialChannel];
			_defaultPumpVariantId = ConfigurationManager.AppSettings[ResourceStrings.DefaultPumpVariantID];
		}

		/// <summary>
		/// Here we initialise the two main objects required to drive a serial session,
		/// namely the ModbusMaster instance which handles the serial transaction session (both sending messages and receiving responses) and
		/// the TransactionManager instance which handles the creation, execution and closing of the user's requests 
		/// (via objects of classes implementing the ITransaction interface). We store the objects in the dictionary with the comms channel
		/// being our key
		/// </summary>
		public bool InitCommsDataEntry(string channelName, IDriverCommsData driverCommsData)
		{
			//validate the parameters of the this call
			if (driverCommsData == null || string.IsNullOrEmpty(channelName))
			{
				return false;
			}

			//get rid of any pre-existing mapping previously initialised on this channel - retry logic may be used any number of times
			//for different comms channel?
			if (DataDictionary.ContainsKey(channelName))
			{
				// The old session's transaction manager and master are closed before the slot is
				// replaced, so a serial port is not left held by an orphaned master.
				CloseChannel(channelName);
			}

			//add the mapping for the new serial session
			DataDictionary[channelName] = driverCommsData;
			return true;
		}

		/// <summary>
		/// This is a simple query of the dictionary for the passed in parameter channelName
		/// </summary>
		/// <returns>Returns true if the dictioanry contains the channelname and the faulse if not</returns>
		public bool ContainsChannel(string channelName)
		{
			var result = false;
			if (!string.IsNullOrEmpty(channelName))
			{
				result = DataDictionary.ContainsKey(channelName);
			}
			return result;
		}

		/// <summary>
		/// Here we remove the current serial session and fully close down both object instances making up the link (as well as the dictioanry entry)
		/// </summary>
		public bool CloseChannel(string channelName)
		{
			if (string.IsNullOrEmpty(channelName))
			{
				return false;
			}

			var result = ContainsChannel(channelName);
			if (result)
			{
				//close the modbus transaction manager cache
				GetTransactionManager(channelName)?.Close();

				//close the modbus serial session intance acting as master
				GetMaster(channelName)?.Close();

				//remove the key-value pair in the dictonary as this serial session has stopped
				DataDictionary.Remove(channelName);
			}
			return result;
		}

		/// <summary>
		/// Remove all key-value pairs in the dictionary - i.e. close all serial sessions which were declared
		/// as part of the serial service configuration
		/// </summary>
		public void Close()
		{
			//close all serial session instances managed through the dictionary
			foreach (var entry in DataDictionary.Values)
			{
				//close the modbus transaction manager cache
				entry.TransactionManager.Close();
				//close the modbus serial session intance acting as master
				entry.Master.Close();
			}

			//remove all the key-value pairs in the dictonary as all serial sessions have stopped
			DataDictionary.Clear();
		}

		/// <summary>
		/// This is an internal serial session query to obtain the SystemModbusMaster object
		/// </summary>
		/// <param name="channelName">Lookup on the specified comms channel for a series session</param>
		/// <returns></returns>
		public IModbusMaster GetMaster(string channelName)
		{
			IModbusMaster result = null;
			IDriverCommsData commsData;
			if (!string.IsNullOrEmpty(channelName) && DataDictionary.TryGetValue(channelName, out commsData))
			{
				// The entry is read in one step, so a channel removed by another thread
				// simply yields no master.
				result = commsData.Master;
			}
			return result;
		}

		/// <summary>
		/// This is an internal serial session query to obtain the TransactionManager object
		/// </summary>
		/// <param name="channelName">Lookup on the specified comms channel for a series session</param>
		/// <returns></returns>
		public ITransactionManager GetTransactionManager(string channelName)
		{
			ITransactionManager result = null;
			IDriverCommsData commsData;
			if (!string.IsNullOrEmpty(channelName) && DataDictionary.TryGetValue(channelName, out commsData))
			{
				result = commsData.TransactionManager;
			}
			return result;
		}

		/// <summary>
		/// Get all the registered or open communication channels (i.e. have keys for these)
		/// </summary>
		public ICollection<string> GetChannels()
		{
			// The collection returned is the live key set, which reflects later opens and closes.
			return DataDictionary.Keys;
		}

		/// <summary>
		/// Return the values in the dictionary, in this case the IDriverCommsData objects
		/// </summary>
		public ICollection<IDriverCommsData> GetCommsDataEntries()
		{
			return DataDictionary.Values;
		}

		/// <summary>
		/// A dictionary of IDriverCommsData objects, each keyed with the associated serial comms channel
		/// </summary>
		public IDictionary<string, IDriverCommsData> DataDictionary { get; private set; }
	}
}
