using System;
using System.Collections.Generic;
using FeuuDataInterfaces;
using PumpUpdaterInterfaces;

namespace PumpUpdateManagersInterfaces
{
    /// <summary>
    /// Finds stored parameter sets for the identified pump and its firmware, and programs one.
    /// </summary>
    public interface IParameterSetUpdateController
    {
        event UpdateProgress OnUpdateProgress;
        event UpdateError OnUpdateError;
        event UpdateBegin OnUpdateBegin;
        event UpdateComplete OnUpdateComplete;

        ICollection<InEXTParameterInformation> FindParameterSets();
        ICollection<InEXTParameterInformation> FindCompatibleParameterSets();
        bool UpdateParameterSet(byte deviceAddress, Guid fileDataID);
    }
}
