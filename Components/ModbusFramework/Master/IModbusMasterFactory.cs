using ModbusMaster;

namespace ModbusFramework.Master
{
	/// <summary>
	/// This interface models the capabilities of an object instance that can provide
	/// IModbusMaster class instances
	/// </summary>
	public interface IModbusMasterFactory
	{
		/// <summary>
		/// Create a new instance of a class implementing the IModbusMaster interface and return it
		/// </summary>
		/// <returns></returns>
		IModbusMaster GetModbusMaster();
	}
}
