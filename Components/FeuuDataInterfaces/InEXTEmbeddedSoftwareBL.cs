using System.Collections.Generic;
using FeuuData.DataObjects;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// The stored firmware records.
    /// </summary>
    public interface InEXTEmbeddedSoftwareBL
    {
        List<nEXTEmbeddedSoftware> GetnEXTEmbeddedSoftwareList();
    }
}
