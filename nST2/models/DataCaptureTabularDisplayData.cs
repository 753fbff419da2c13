using System.Collections.Generic;

namespace nST2.models
{
    /// <summary>
    /// One row of the data capture table: the cells in column order, the capture time first.
    /// </summary>
    public class DataCaptureTabularDisplayData
    {
        public List<string> ParamList { get; } = new List<string>();
    }
}
