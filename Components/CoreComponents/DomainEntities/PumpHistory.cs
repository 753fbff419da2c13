/*
 * Holds pump run-time, service and start-stop counters as uint fields and prints them by
 * reflection.
 */
namespace CoreComponents.DomainEntities
{
    public class PumpHistory
    {
        public uint RunSeconds;
        public uint RunSecondsRemaining;
        public uint SecsSinceMajSvc;
        public uint SecsSinceMinSvc;
        public uint SecsToMajSvc;
        public uint SecsToMinSvc;
        public uint StartStopCycles;
        public uint StartStopRemain;

        /// <summary>
        /// Writes one "Name:value" line per public field. Every field is a uint, so none prints as
        /// null.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            foreach (System.Reflection.FieldInfo prop in GetType().GetFields())
            {
                sb.Append(prop.Name + ":");
                sb.AppendLine(prop.GetValue(this).ToString());
            }

            return sb.ToString();
        }
    }
}
