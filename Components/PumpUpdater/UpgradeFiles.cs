/*
 * Holds the state of one pump-upgrade session: the pump's identity and application IDs, the
 * candidate and selected firmware and parameter sets, and the bootloader and selection flags. The
 * update controllers read Identity and CurrentReleaseFirmware from it and write FirmwareSet,
 * CurrentReleaseFirmware and ParameterSets into it. Derived properties turn these values into
 * compatibility and upgrade decisions, and Reset prepares the object for the next pump.
 */
using FeuuData;
using FeuuData.DataObjects;
using ZalneVan;
using PumpUpdateManagersInterfaces;
using PumpUpdater;
using System.Collections.Generic;
using static PumpUpdater.UpgradeFiles;
using FeuuDataInterfaces;

namespace PumpUpdater
{
    /// <summary>
    /// UpdateSet is a value type, so an entry read from UpdateSets is a copy. To change one, assign
    /// a whole new UpdateSet back into the list.
    /// </summary>
    public struct UpdateSet
    {
        public InEXTEmbeddedSoftware Firmware { get; set; }
        public PumpUpdaterInterfaces.ISoftwareUpdater Updater { get; set; }
        public string Title { get; set; }
    }

    public class UpgradeFiles
    {
        private List<UpdateSet> updateSets;
        private Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>> paramSetDictionary;

        public List<nEXTEmbeddedSoftware> FirmwareSet { get; set; }
        public nEXTEmbeddedSoftware CurrentReleaseFirmware { get; set; }

        public List<nEXTEmbeddedSoftware> CiFirmwareSet { get; set; }
        public nEXTEmbeddedSoftware CurrentReleaseCiFirmware { get; set; }

        public List<nEXTParameterInformation> ParameterSets { get; set; }
        public nEXTParameterInformation CurrentParameterSet { get; set; }
        public nEXTEmbeddedSoftware OnBoardFirmware { get; set; }
        public nEXTParameterInformation OnBoardParameterSet { get; set; }
        public Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>> ParamSetDictionary { get => paramSetDictionary; set => paramSetDictionary = value; }
        public IPumpIdentity Identity { get; set; }
        public string PumpMcaApplicationId { get; set; }
        public string PumpCiApplicationId { get; set; }

        public List<UpdateSet> UpdateSets { get => updateSets; set => updateSets = value; }

        /// <summary>
        /// A check counts as passed once a current release has been chosen for that processor.
        /// </summary>
        public bool CliCompatibilityCheckPassed => CurrentReleaseCiFirmware != null;
        public bool DspCompatibilityCheckPassed => CurrentReleaseFirmware != null;

        public bool MultipleMatchingParameterSets { get; set; }
        public bool MultipleMatchingFirmwareSets { get; set; }
        public bool MultipleMatchingCiFirmwareSets { get; set; }

        public bool DspBootloader { get; set; }
        public bool CliBootloader { get; set; }
        public bool SkipParameterSelection { get; set; }

        public bool IsManualParameters { get; set; }
        public bool IsManualFirmware { get; set; }

        public bool IsInBootLoader => DspBootloader || CliBootloader;
        /// <summary>
        /// Example: with DspBootloader alone and CurrentReleaseFirmware set, the first clause
        /// passes. With CliBootloader set, both current releases are required.
        /// </summary>
        public bool UpgradeDsp => (!CliBootloader && DspBootloader && CurrentReleaseFirmware != null)
                ||
                (CliBootloader && CurrentReleaseCiFirmware != null && CurrentReleaseFirmware!=null);

        /// <summary>
        /// Example: CliBootloader with CurrentReleaseCiFirmware set passes the first clause.
        /// DspBootloader alone fails both clauses.
        /// </summary>
        public bool UpgradeCli =>
            (CliBootloader && CurrentReleaseCiFirmware != null)
            ||
            (CurrentReleaseCiFirmware != null && !DspBootloader && CurrentReleaseFirmware != null);



        /// <summary>
        /// Only updateSets and the dictionary are created here. FirmwareSet, CiFirmwareSet and
        /// ParameterSets start null until assigned, hence the null-conditional Clear calls in
        /// Reset.
        /// </summary>
        public UpgradeFiles()
        {
            updateSets = new List<UpdateSet>();
            paramSetDictionary = new Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>>();
        }

        /// <summary>
        /// Empties the lists in place instead of replacing them. The bootloader, manual and skip
        /// flags, and the parameter-set and CI multiple-match flags, keep their values.
        /// </summary>
        public void Reset()
        {
            Identity = null;
            PumpMcaApplicationId = null;
            PumpCiApplicationId = null;
            CurrentReleaseFirmware = null;
            CurrentReleaseCiFirmware = null;
            CurrentParameterSet = null;
            OnBoardFirmware = null;
            OnBoardParameterSet = null;
            MultipleMatchingFirmwareSets = false;
            FirmwareSet?.Clear();
            CiFirmwareSet?.Clear();
            ParameterSets?.Clear();
            updateSets?.Clear();
            paramSetDictionary?.Clear();
        }

        public enum UpdateOptions
        {
            ParameterSetOnly, FirmwareOnly, Either, BothOnly
        }
    }
}
