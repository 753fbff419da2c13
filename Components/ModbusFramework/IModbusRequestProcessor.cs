using System;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;

namespace ModbusFramework
{
	/// <summary>
	/// This interface defines the method by which the caller can submit a request to a modbus responder
	/// </summary>
	public interface IModbusRequestProcessor
	{
		/// <summary>
		/// Raise an event to the driver layer should the communications error rate exceed a prescribed limit
		/// </summary>
		event Action<uint, uint> ExceededDeviceErrorCount;

		/// <summary>
		/// Has the driver been initialised? How does the driver handle being asked to perform a driver
		/// operation when it has not been initialised (e.g. a comms channel for example)?
		/// </summary>
		bool Initialised { get; set; }

		/// <summary>
		/// Is the driver busy closing its serial conenctions?
		/// </summary>
		bool Closing { get; set; }
			
		/// <summary>
		/// Get the baud rate for the specified comms channel
		/// </summary>
		/// <param name="channelName"></param>
		/// <returns></returns>
		int GetCommsBaudRate(string channelName);

		/// <summary>
		/// Set the current baud rate for the specified comms channel
		/// </summary>
		/// <param name="channelName"></param>
		/// <param name="baudRate"></param>
		void SetCommsBaudRate(string channelName, int baudRate);

		/// <summary>
		/// Set the read timeout interval
		/// </summary>
		/// <param name="channelName"></param>
		/// <param name="timeoutMs"></param>
		void SetReadTimeoutMs(string channelName, int timeoutMs);

		/// <summary>
		/// Set the number of retry attempts
		/// </summary>
		/// <param name="channelName"></param>
		/// <param name="retries"></param>
		void SetRetryAttempts(string channelName, int retries);

		/// <summary>
		/// Start the task in executing modbus requests queued up for scheduling
		/// </summary>
		void StartRequestProcessing();

		/// <summary>
		/// Override the current transaction with a new top priority
		/// </summary>
		/// <param name="request"></param>
		void AddRequestToTopPrioritySession(IModbusRequest request);

		/// <summary>
		/// Instantiates a new transaction with sole knowledge of the IModbusRequest and two callbacks;
		/// it maintains internal state information about when the request was received and gives up if 
		/// processing the request is taking too long
		/// </summary>
		/// <param name="channel">Name of the serial comms channel to be used for this transaction</param>
		/// <param name="responseHandler">Set of callback methods which will be called after the request processing completes or if 
		/// token timeout/cancellation is called</param>
		void StartTopPrioritySession(string channel, IModbusResponseHandler responseHandler);

		/// <summary>
		/// FInish a top priority session and restart the normal flow of serial messages
		/// </summary>
		void EndTopPrioritySession();

		/// <summary>
		/// Pass through from the service client - close all comms channels used by the modbus master
		/// </summary>
		void Dispose();

		/// <summary>
		/// Repeatedly ask the modbus message sender for the current communications error status
		/// </summary>
		/// <param name="statusAvailableHandler"></param>
		void UpdateCommsErrorStatus(Action<uint> statusAvailableHandler);
	}
}
