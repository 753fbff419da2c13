using System.Collections.Generic;
using ModbusFramework.Transactions;
using ModbusMaster;

namespace ModbusFramework.DriverData
{
	/// <summary>
	/// Interface declaring read, write, query and control methods to manipulate a keyed dictionary whose
	/// entries point to collections containing the key active serial communications parameters.
	///  This allows us to manage serial channel data on a per-channel basis...
	/// </summary>
	public interface IDriverCommsDataDictionary
	{
		/// <summary>
		/// Initialise a dictionary slot for a nominated serial comms channel of parameters used to drive the communications session
		/// </summary>
		/// <param name="channelName">Key for the dictionary, i.e. serial comms channel name</param>
		/// <param name="driverCommsData">dictionary entry pointed to by key</param>
		/// <returns></returns>
		bool InitCommsDataEntry(string channelName, IDriverCommsData driverCommsData);

		/// <summary>
		/// Query the dictionary to see if a key for a specific serial comms channel has already been registered
		/// </summary>
		/// <param name="channelName">Look for this key in the dictionary</param>
		/// <returns></returns>
		bool ContainsChannel(string channelName);

		/// <summary>
		/// Close a serial comms channel explicitly by specifying its key
		/// </summary>
		/// <param name="channelName">Close the channel specified by this key</param>
		/// <returns></returns>
		bool CloseChannel(string channelName);

		/// <summary>
		/// Close all serial channels - really a clean-up of the dictionary
		/// </summary>
		void Close();

		/// <summary>
		/// Get the ModbusMaster serial channel object from the dictionary for the specified key
		/// </summary>
		/// <param name="channelName">Lookup serial parameters pointed to by this key</param>
		/// <returns></returns>
		IModbusMaster GetMaster(string channelName);

		/// <summary>
		/// Get the TransactionManager  serial channel object from the dictionary for the specified key
		/// </summary>
		/// <param name="channelName">Lookup serial parameters pointed to by this key</param>
		/// <returns></returns>
		ITransactionManager GetTransactionManager(string channelName);

		/// <summary>
		/// Return all the communication channels whose association has been registered - i.e. the keys for the opened channels
		/// </summary>
		ICollection<string> GetChannels();

		/// <summary>
		/// Get the dictionary entries
		/// </summary>
		ICollection<IDriverCommsData> GetCommsDataEntries();
	}
}
