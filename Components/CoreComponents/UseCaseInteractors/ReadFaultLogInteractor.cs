using System;

using CoreComponents.DomainEntities;


namespace CoreComponents.UseCaseInteractors
{
	/// <summary>
	/// Thin dispatcher for fault log requests; every operation, including stop, goes through the
	/// gateway's single Get call, which acts on the request type.
	/// </summary>
	public class ReadFaultLogInteractor : IReadFaultLogInteractor
	{
		private IFaultLogGateway _faultLogGateway;


		public ReadFaultLogInteractor(IFaultLogGateway faultLogGateway)
		{
			_faultLogGateway = faultLogGateway;
		}

		/// <summary>
		/// Send a request to stop the reading of the fault log.
		/// </summary>
		/// <param name="request">Start/Stop Read, Identify, EnumerateLogEntries</param>
		public void Stop(ReadFaultLogParameters request)
		{
			// Stop and Start are identical here; only the RequestType inside the request makes the
			// gateway stop rather than start.
			_faultLogGateway.Get(request);
		}

		/// <summary>
		/// Send a request to start the reading of the fault log.
		/// </summary>
		/// <param name="request">Start/Stop Read, Identify, EnumerateLogEntries</param>
		public void Start(ReadFaultLogParameters request)
		{	
			_faultLogGateway.Get(request);
		}

		/// <summary>
		/// Builds a bare StopRead request with no handlers, so nothing is called back on cancel.
		/// </summary>
		public void Cancel()
		{
			Stop(new ReadFaultLogParameters(FaultLogRequestType.StopRead));
		}

		/// <summary>
		/// Identify the client, the device address required for further operations.
		/// </summary>
		/// <param name="request"></param>
		public void IdentifyClient(ReadFaultLogParameters request)
		{
			_faultLogGateway.Get(request);
		}

		/// <summary>
		/// Enumerate the log entries.
		/// </summary>
		/// <param name="request"></param>
		public void EnumerateLogEntries(ReadFaultLogParameters request)
		{
			_faultLogGateway.Get(request);
		}

		public FaultLog FaultLogEntity
		{
			// Returns the shared FaultLog instance rather than a per-interactor copy, so all
			// readers see the same log.
			get { return FaultLog.Instance(); }
		}

		public void HandleRequest(ReadFaultLogParameters request)
		{
			// Request types other than the four listed are silently ignored.
			switch (request.RequestType)
			{
				case FaultLogRequestType.StartRead:
					Start(request);
					break;
				case FaultLogRequestType.StopRead:
					Stop(request);
					break;
				case FaultLogRequestType.IdentifyClient:
					IdentifyClient(request);
					break;
				case FaultLogRequestType.EnumerateLogEntries:
					EnumerateLogEntries(request);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Log entry data update request.
	/// </summary>
	public class ReadFaultLogParameters
	{
		/// <summary>
		/// Determines what action is to be taken: IdentifyClient, EnumerateLogEntries, Start/Stop read.
		/// </summary>
		public FaultLogRequestType RequestType
		{
			get;
			set;
		}

		public Action<FaultLogEntry> EnumerateLogEntriesHandler
		{
			get;
			set;
		}

		/// <summary>
		/// Called with the device identity and history once IdentifyClient completes; left null by
		/// the other constructors.
		/// </summary>
		public Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> IdentityAndHistoryDataHandler
		{
			get;
			set;
		}

		/// <summary>
		/// Request without a handler.
		/// </summary>
		public ReadFaultLogParameters(FaultLogRequestType requestType)
		{
			RequestType = requestType;
		}

		/// <summary>
		/// Request to enumerate the log entries.
		/// </summary>
		public ReadFaultLogParameters(FaultLogRequestType requestType, Action<FaultLogEntry> enumerateLogEntriesHandler)
		{
			RequestType = requestType;
			EnumerateLogEntriesHandler = enumerateLogEntriesHandler;
		}

		/// <summary> 
		/// Identify the client to be read. 
		/// </summary> 
		public ReadFaultLogParameters(FaultLogRequestType requestType, Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> identityHandler)
		{
			RequestType = requestType;
			IdentityAndHistoryDataHandler = identityHandler;
			
		}
	}
}
