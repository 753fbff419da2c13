using System.Collections.Generic;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// The stored file types.
    /// </summary>
    public interface IFileTypeBL
    {
        List<IFileType> GetFileTypes();
        IFileType CreateFileType(string Type);
    }
}
