using System.Collections.Generic;
using System.Linq;

namespace DeviceDataModel
{
    /// <summary>
    /// Operation data as defined in config
    /// </summary>
    public class DeviceOperationSequences
    {
        /// <summary>
        /// Operation sequences loaded from config, each looked up by Id.
        /// </summary>
        public List<Sequence> Sequences { get; set; }

        public Sequence GetOperationSequence(string id)
        {
            // Returns null when no sequence has the id; more than one match throws.
            return Sequences.SingleOrDefault(x => x.Id == id);
        }
    }

    public class Sequence
    {
        /// <summary>
        /// Gets or sets the list of instruments.
        /// </summary>
        /// <value>The instruments.</value>
        public List<Pump> Pumps { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the operations.
        /// </summary>
        /// <value>The operations.</value>
        public List<Operation> Operations { get; set; }

        /// <summary>
        /// Enable Monitoring of Operation Sequence
        /// </summary>
        public bool Monitor { get; set; }
    }

    public class Operation
    {
        /// <summary>
        /// Operation parameters
        /// </summary>
        public string param1 { get; set; }

        /// <summary>
        /// A second operation parameter, stored as text with no parsing.
        /// </summary>
        public string param2 { get; set; }

        /// <summary>
        /// Length of the opertaion sequence
        /// </summary>
        public ushort Length { get; set; }

        /// <summary>
        /// Type of operation, whetehr read or write to be performed
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Register to be written to or read from
        /// </summary>
        public string Register { get; set; }

        /// <summary>
        /// Name of the operation
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Indicate no scale factor
        /// </summary>
        public bool IsIdData { get; set; }
    }
}
