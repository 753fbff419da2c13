using ModbusDeviceInterfaces;
using System;

namespace ModbusFramework.Messages
{
	/// <summary>
	/// A file record read request is a group of reference types corresponding to
	/// a group of 16 bit registers which can be read with a single transaction.
	/// It includes;
	/// -  a byte count;
	/// -  the file number that identifies the file from which to read.
	/// Indirect file access is presented here.  All files that a file record controller (FRC) has may not be accessible through this function. 
	/// All data is transmitted in a 9904 packet format with the address and data bytes interleaved to match the Modbus Transmission mode.
	/// Reference: 984-PLUS Programming Manual – Appendix A.9.9-3
	/// </summary>
	public class ModbusWriteFileRecord : IModbusRequest
	{
		// count of the number of messages ContinuousDataRequest objects created by the program
		private static ulong totalOperations = 0;

		/// <summary>
		/// Override this based on the Modbus function message required
		/// </summary>
		public ModbusMessageType MessageType
		{
			get { return ModbusMessageType.WriteFileRecord; }
		}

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
		/// Reference type for the file record read request
		/// </summary>
		public UInt16 FileNumber { get; private set; }

		/// <summary>
		/// The record number within the FileNumber to read
		/// </summary>
		public UInt16 RecordNumber { get; private set; }

		/// <summary>
		/// New values to write into the file record
		/// </summary>
		public byte[] NewValues { get; private set; }

		/// <summary>
		/// Controls the interval between response reception on the Modbus master and the next request on this channel
		/// </summary>
		public ulong WaitIntervalMs { get; set; }

		/// <summary>
		/// This class relates to an instance of pump driver. The pump model determines the file record layout.
		/// </summary>
		/// <param name="transactionId">Set on instantiation to give a unique value across all requests in the driver</param>
		/// <param name="channelName">Identifier for the serial com port to use, e.g. COM1, COM2... This is specified in the
		/// configuration files.  It allows the identification of which master instance governs this slave device.</param>
		/// <param name="slaveAddress">Address of local device, i.e. LD1...</param>
		/// <param name="fileNumber">Reference type for the file record read request</param>
		/// <param name="recordNumber">The record number within the FileNumber to read</param>
		/// <param name="newValues">New values to write into the file record</param>
		public ModbusWriteFileRecord(ulong transactionId, string channelName, byte slaveAddress,
			UInt16 fileNumber, UInt16 recordNumber, byte[] newValues)
		{
			// ChannelName picks the per-channel transaction manager when the request is queued, so
			// an unmatched name means the request is never queued.
			TransactionId = transactionId;
			ChannelName = channelName;
			SlaveAddress = slaveAddress;
			FileNumber = fileNumber;
			RecordNumber = recordNumber;
			// The array is stored by reference, so changes the caller makes after construction
			// show up in the request that is sent.
			NewValues = newValues;
			// The counter is static and shared by all instances of this class only, so OperationId
			// is unique within this type but can repeat values used by other request classes. The
			// plain increment is not atomic, so two threads constructing at once can get the same
			// id.
			OperationId = ++totalOperations;
			// Local time, so the stamp can jump at daylight-saving changes and does not compare
			// directly with UTC times.
			TimeStamp = DateTime.Now;
		}
	}
}
