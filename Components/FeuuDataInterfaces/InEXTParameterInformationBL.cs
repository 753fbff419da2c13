/*
 * Declares read access to stored nEXTParameterInformation records, either all of them as a list or
 * one by its Guid.
 */
using System;
using System.Collections.Generic;
using FeuuData.DataObjects;

namespace FeuuDataInterfaces
{
    /// <summary>
    /// The stored parameter set records.
    /// </summary>
    public interface InEXTParameterInformationBL
    {
        List<nEXTParameterInformation> GetnEXTParameterInformationList();
        nEXTParameterInformation GetnEXTParameterInformationByID(Guid ID);
    }
}
