using System;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// A kind of stored file, such as a drive header or a parameter set.
    /// </summary>
    public interface IFileType
    {
        Guid ID { get; set; }
        string Type { get; set; }
        DateTime TimeStamp { get; set; }
    }
}
