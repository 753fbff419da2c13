using System.Text;

namespace CoreComponents.DomainEntities
{
	/// <summary>
	/// Pump drive history information.
	/// NOTE: MUST BE AS SEEN IN THE ICL.  STRUCT ORDER AND TYPES MUST MATCH.
	/// </summary>
	public class DriveHistory
	{
		/// <summary>
		/// Field order and types follow the drive's layout and must not be changed or reordered.
		/// </summary>
		public ushort FaultCount;  // current number of faults in the drive
		public ushort FaultTotalCount; // total cumulative faults observed in this pump
		public uint LifeRemaining; // remaining lifetime hours, computed in drive and not used.
		public uint PoweredSeconds; //  cumulative seconds AC power applied
		public uint RunSeconds; // ssummation of the MOTOR HOURS Parameter, i.e. total motor run seconds


		public override string ToString()
		{
			var result = new StringBuilder();

			// Reflection lists the public fields, one "Name:value" line per field.
			foreach (var property in this.GetType().GetFields())
			{
				result.Append(property.Name + ":");
				result.AppendLine(property.GetValue(this).ToString());
			}

			return result.ToString();
		}
	}
}
