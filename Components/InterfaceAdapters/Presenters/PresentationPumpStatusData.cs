#region Using

using System.ComponentModel;
using CoreComponents.DomainEntities;

#endregion

namespace InterfaceAdapters.Presenters
{
    /// <summary>
    /// This class will allows us to hap our Business domain model with UI presentation so we don't get 
    /// cyclical dependencies.  It will be constructed from the actual BLL/domain data model.
    /// </summary>
    public class PresentationPumpStatusData
    {
        #region Fields
        /// <summary>
        /// Hold the actual presentation status data.
        /// </summary>
        private readonly PresentationStatusRegister _rawStatusData;
        #endregion

        #region Properties
        /// <summary>
        /// A raw value of zero counts as stopped, the same as the explicit Stopped flag. Any other
        /// combination that includes Stopped is not reported as stopped.
        /// </summary>
        public bool Stopped { get { return _rawStatusData == 0 || _rawStatusData == PresentationStatusRegister.Stopped; } }
        /// <summary>
        /// Each of these flags is tested on its own, so several can be true at once.
        /// </summary>
        public bool Decelerating { get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.Decelerating) != 0); } }
        public bool Accelerating { get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.Accelerating) != 0); } }
        public bool Standby { get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.Standby) != 0); } }
        public bool Normal { get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.Normal) != 0); } }
        public bool AboveRampSpeed {get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.AboveRampSpeed) != 0); }}
        public bool AboveOverloadSpeed {get { return !Stopped && ((_rawStatusData & PresentationStatusRegister.AboveOverloadSpeed) != 0); }}
        /// <summary>
        /// Builds a comma-separated text of all flags that are set, with zero reading as Stopped.
        /// </summary>
        public string PumpStatusDescription { get { return _rawStatusData.Description(); } } 
        #endregion

        #region Methods        
        /// <summary>
        /// The flags are stored once and never change, so every property here reflects the value
        /// passed in.
        /// </summary>
        public PresentationPumpStatusData(PresentationStatusRegister statusFlags)
        {
            _rawStatusData = statusFlags;
        }        
        #endregion
    }
}
