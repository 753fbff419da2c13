using ModbusDeviceInterfaces;

namespace ModbusFramework.Transactions
{
	/// <summary>
	/// API contract identifying the title of the transaction built in support of serial message
	/// exchange sessions with LD endpoints
	/// </summary>
	public interface ITransactionManager
	{
		/// <summary>
		/// Return the active transaction from the internal data cache or null if a transaction is not active
		/// </summary>
		ITransaction ActiveTransaction { get; }

		/// <summary>
		/// Creates and instantiates a Transaction subclass because transactions are generated
		/// locally by the driver or service interface code.
		/// </summary>
		/// <param name="transaction"></param>
		void RegisterTransaction(ITransaction transaction);

		/// <summary>
		/// Called by the service objects which submit requests to allow completion of a transaction
		/// </summary>
		/// <param name="transactionId">Unique ID of a transaction, usually the looged event id</param>
		void EndTransaction(ulong transactionId);

		/// <summary>
		/// Called by the service objects which submit modbus requests which do not require an instance of the ITransaction class
		/// to be instantiated as they are instantenous and only one request message is being used in the negotiation on a channel
		/// </summary>
		/// <param name="request">Details of the modbus request, i.e. function code, data, slave/device ID can be found
		/// in the object of type IModbusRequest</param>
		bool AddOperationToTransaction(ITransactionOperation request);

		/// <summary>
		/// Called by the driver to extract a read or write message from the active transaction which are sent as
		/// serial Modbus requests to the target LDs. After the funciton has acquired the next message in the transaction
		/// it returns the object to the caller who can then submit it to the driver engine for execution/scheduling over the 
		/// serial channel
		/// </summary>
		ITransactionOperation ExtractNextTransactionRequest();

		/// <summary>
		/// Find the transaction corresponding to the specified unique transaction ID
		/// </summary>
		/// <param name="transactionId">Unique ID corresponding to the log entry for the transaction</param>
		ITransaction FindTransaction(ulong transactionId);

		/// <summary>
		/// Close out the TransactionManager cache of data - started transactions and transaction operations/requests
		/// </summary>
		void Close();
	}
}
