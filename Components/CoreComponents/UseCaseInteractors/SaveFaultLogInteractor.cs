/*
 * Writes fault log text to a file location by passing the Path and Text of a request to the fault
 * log gateway, which does the actual save.
 */
using CoreComponents.DomainEntities;

namespace CoreComponents.UseCaseInteractors
{
	public class SaveFaultLogInteractor : ISaveFaultLogInteractor
	{
		private IFaultLogGateway FaultLogGateway { get; set; }

		public SaveFaultLogInteractor(IFaultLogGateway faultLogGateway = null)
		{
			FaultLogGateway = faultLogGateway;
		}

		public void Save(SaveFaultLogRequest request)
		{
			FaultLogGateway.Save(request.Path, request.Text);
		}
	}

	public class SaveFaultLogParameters
	{
		public string Path { get; set; }
		public string Text { get; set; }
	}

	public class SaveFaultLogRequest
	{ 
		public string Path {get; set;} 
		public string Text { get;set;} 
	}
}
