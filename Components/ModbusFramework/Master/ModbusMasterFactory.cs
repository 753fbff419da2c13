using ModbusMaster;
using SystemLogger;

namespace ModbusFramework.Master
{
	/// <summary>
	/// Simple factory method to create a new instance of a class implementing the IModbusMaster
	/// interface and returning this.
	/// </summary>
	public class ModbusMasterFactory : IModbusMasterFactory
	{
		private readonly ISystemLogWrapper _logger;

		public ModbusMasterFactory(ISystemLogWrapper logger)
		{
			_logger = logger;
		}

		/// <summary>
		/// Create a new instance of a class implementing the IModbusMaster interface and return it
		/// </summary>
		/// <returns></returns>
		public IModbusMaster GetModbusMaster()
		{
			// Every call returns a new, uninitialised master, so each channel gets its own
			// instance that the caller must Init.
			return new ModbusMasterWrapper(_logger);
		}
	}
}
