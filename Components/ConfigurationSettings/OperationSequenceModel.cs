using DeviceDataModel;
using System.Collections.Generic;

namespace ConfigurationSettings
{
    /// <summary>
    /// JSON root for the sequences file; the list is null when the key is absent.
    /// </summary>
    public class OperationSequenceModel
    {
        /// <summary>
        /// list of sequences that are supported/available
        /// for the application.
        /// </summary>
        public List<Sequence> sequences { get; set; }
    }
}
