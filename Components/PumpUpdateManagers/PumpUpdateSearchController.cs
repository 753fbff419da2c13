/*
 * Finds a pump's modules and proposes firmware and parameter-set upgrades for them, reporting each
 * outcome through events. Search resets the shared UpgradeFiles object and scans the client
 * interface at the given address. If that scan fails, the pump management controller is scanned at
 * the same address instead. If it succeeds, client-interface firmware is looked up on a separate
 * task and, unless that module reports its bootloader as its application, the controller is
 * scanned at address 1. Once the controller is identified, its firmware and then its parameter
 * sets are resolved in that order, and the search stops.
 */
namespace PumpUpdateManagers
{
    using ZalneVan;
    using FeuuData;
    using FeuuData.DataObjects;
    using FeuuDataInterfaces;
    using PumpUpdater;
    using PumpUpdateManagersInterfaces;
    using PumpUpdateScanner;
    using PumpUpdaterInterfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;


    /// <summary>
    /// Each stage is driven by callbacks passed into IPumpUpdaterGateway.Search, so the order of
    /// the events below depends on when the gateway invokes those callbacks.
    /// </summary>
    public class PumpUpdateSearchController : IPumpUpdateSearchController
    {
        /// <summary>
        /// Source of the embedded-software catalogue; both the client-interface and controller
        /// lookups read the full list from it.
        /// </summary>
        private nEXTEmbeddedSoftwareBL _nEXTEmbeddedSoftware;
        /// <summary>
        /// Source of all parameter-set records, which FindMcaParameterSets filters once per
        /// candidate firmware.
        /// </summary>
        private nEXTParameterInformationBL _nEXTParameterInformation;

        /// <summary>
        /// Shared result object: Search resets it, and both the client-interface and controller
        /// paths write their proposals, flags and identity into it.
        /// </summary>
        private UpgradeFiles _upgradeFiles;
        private IPumpIdentity _parameterSetIdentity;
        private IPumpIdentity _mcaSetIdentity;
        private IPumpIdentity _cliIdentity;
        private IPumpUpdateModuleSelector _updateModuleSelector;
        private IPumpUpdaterGateway _updaterGateway;
        /// <summary>
        /// Stored by Search and reused by CiError for its fallback controller scan; the scan
        /// started from CiIdentified uses address 1 instead.
        /// </summary>
        private byte _deviceAddress;

        /// <summary>
        /// Raised when a module answers its scan, before any firmware lookup for it.
        /// </summary>
        public event Action<IPumpIdentity> OnClientInterfaceIdentified;
        public event Action<IPumpIdentity> OnPumpIdentified;

        public event Action OnClientInterfaceSearchError;
        public event Action OnMcaError;

        /// <summary>
        /// Client-interface outcomes; FindCiFirmware raises them from its started Task, so they can
        /// arrive on another thread.
        /// </summary>
        public event Action DidNotFindAnyClientInterfaceFirmware;
        public event Action ClientInterfaceIsRunningBootloaderSoftware;
        public event Action DidNotFindCompatibleClientFirmware;
        public event Action DidNotFindAnyCompatibleClientInterfaceFirmware;
        public event Action DidNotFindMatchingClientInterfaceFirmware;
        public event Action<InEXTEmbeddedSoftware> ProposedClientInterfaceFirmwareFound;
        public event Action<string> ProposedClientInterfaceFirmwareCurrentName;
        public event Action<bool> IsProposedClientInterfaceFirmwareUpToDate;

        /// <summary>
        /// Controller firmware outcomes, raised by FindMcaFirmware, McaBootloaderStateIdentified
        /// and UpdateUiProposedFirmware.
        /// </summary>
        public event Action DidNotFindAnyFirmware;
        public event Action DidNotFindAnyCompatibleFirmware;
        public event Action DidNotFindMatchingFirmware;
        public event Action PumpIsRunningBootloaderSoftware;
        public event Action<InEXTEmbeddedSoftware> ProposedFirmwareFound;
        public event Action<string> ProposedFirmwareCurrentName;
        public event Action<bool> IsProposedFirmwareUpToDate;
        public event Action NoProposedFirmware;

        /// <summary>
        /// Parameter-set proposal, raised once per controller identification from
        /// FindMcaParameterSets.
        /// </summary>
        public event Action<string> ProposedParamSetName;
        public event Action<bool> IsProposedParamSetUpToDate;

        /// <summary>
        /// Only the client-interface scan starts here; every later stage is chained from its
        /// callbacks. Reset runs before the scan so that the callbacks write into freshly reset
        /// results.
        /// </summary>
        public void Search(byte deviceAddress)
        {
            _deviceAddress = deviceAddress;
            _upgradeFiles.Reset();
            IPumpSoftwareScanner clientInterfaceScanner = _updateModuleSelector.GetSoftwareScanner(PumpUpdaterModuleType.ClientInterface);
            _updaterGateway.Search(clientInterfaceScanner, CiError, CiIdentified, _deviceAddress);
        }

        /// <summary>
        /// Stops the gateway search. McaIdentified and McaError call it themselves when the
        /// controller stage ends.
        /// </summary>
        public void Close()
        {
            _updaterGateway.StopSearch();
        }

        /// <summary>
        /// Only stores the dependencies; no scan starts until Search is called.
        /// </summary>
        public PumpUpdateSearchController(IPumpUpdateModuleSelector updateModuleSelector, IPumpUpdaterGateway updaterGateway, UpgradeFiles upgradeFiles,
            nEXTEmbeddedSoftwareBL nextEmbeddedSoftware, nEXTParameterInformationBL nEXTParamInfo)
        {
            _updateModuleSelector = updateModuleSelector;
            _updaterGateway = updaterGateway;
            _upgradeFiles = upgradeFiles;
            _nEXTEmbeddedSoftware = nextEmbeddedSoftware;
            _nEXTParameterInformation = nEXTParamInfo;
        }

        /// <summary>
        /// A client-interface failure is not final. After reporting it, the controller is scanned
        /// directly at the address given to Search, with McaError and McaIdentified as callbacks.
        /// </summary>
        private void CiError(ErrorReason reason)
        {
            OnClientInterfaceSearchError?.Invoke();

            IPumpSoftwareScanner mcaScannner = _updateModuleSelector.GetSoftwareScanner(PumpUpdaterModuleType.PumpManagementController);
            _updaterGateway.Search(mcaScannner, McaError, McaIdentified, _deviceAddress);
            HasClientInterface = false;
        }

        /// <summary>
        /// The firmware lookup and _cliIdentity depend on a non-empty Application. The controller
        /// scan depends only on Application differing from Bootloader.
        /// </summary>
        private void CiIdentified(IPumpIdentity identity)
        {
            if(!string.IsNullOrEmpty(identity.Application))
            {
                OnClientInterfaceIdentified?.Invoke(identity);

                // FindCiFirmware runs as a started Task, so its events can fire while the
                // controller scan below proceeds, and both paths write into _upgradeFiles.
                var task = new Task(() => FindCiFirmware(identity));
                task.Start();

                // _cliIdentity is only set for a non-empty Application. The check below reads the
                // identity reported by this search.
                _cliIdentity = identity;
            }

            // Equal Application and Bootloader mean the client interface runs its bootloader, and
            // then no controller scan starts. This also holds when both are empty; an empty
            // Application with a non-empty Bootloader still starts the scan.
            if (identity.Application != identity.Bootloader)
            {
                IPumpSoftwareScanner mcaNextScanner = new PumpUpdateScanner.NextSoftwareScanner();
                // This scan targets address 1, not the address passed to Search.
                _updaterGateway.Search(mcaNextScanner, McaError, McaIdentified, 1);
            }

            HasClientInterface = true;
            // Removes CiError from the gateway's error callbacks, so a later scanner error no
            // longer triggers the fallback controller scan.
            _updaterGateway.UnsubscribeToScannerErrorData(CiError);
        }

        /// <summary>
        /// Runs the controller stage synchronously inside the gateway callback. FindMcaFirmware
        /// must come before FindMcaParameterSets, because the latter iterates the
        /// ParamSetDictionary keys that the former adds.
        /// </summary>
        private void McaIdentified(IPumpIdentity identity)
        {
            _upgradeFiles.Identity = identity;
            OnPumpIdentified?.Invoke(identity);

            FindMcaFirmware(identity);
            FindMcaParameterSets(identity);

            _mcaSetIdentity = identity;
            _parameterSetIdentity = identity;

            // The search ends here, once the controller has been handled.
            Close();
            _updaterGateway.UnsubscribeToScannerErrorData(McaError);
        }

        /// <summary>
        /// Ends the search after a controller failure; no firmware or parameter lookup happens for
        /// this device.
        /// </summary>
        private void McaError(ErrorReason reason)
        {
            OnMcaError?.Invoke();
            _updaterGateway.UnsubscribeToScannerErrorData(McaError);
            Close();
        }

        /// <summary>
        /// Set true after a client interface was identified and false after its scan failed.
        /// </summary>
        private bool HasClientInterface { get; set; }

        /// <summary>
        /// Picks the client-interface firmware to propose. In bootloader state it takes the
        /// highest-issue compatible release. Otherwise it matches against the running application
        /// and reports whether the proposal is already installed.
        /// </summary>
        private void FindCiFirmware(IPumpIdentity identity)
        {
            // Cleared first so that only a bootloader result from this run sets the flag.
            _upgradeFiles.CliBootloader = false;
            _upgradeFiles.Identity = identity;

            var firmwareList = _nEXTEmbeddedSoftware.GetnEXTEmbeddedSoftwareList();
            if(!firmwareList.Any())
            {
                DidNotFindAnyClientInterfaceFirmware?.Invoke();
                return;
            }

            // Equal Application and Bootloader strings mean the module runs its bootloader, so the
            // application cannot be matched and only bootloader compatibility is used.
            if(identity.Application == identity.Bootloader)
            {
                _upgradeFiles.CliBootloader = true;
                ClientInterfaceIsRunningBootloaderSoftware?.Invoke();

                // Keeps current-release entries for which some compatible-bootloader entry lists a
                // bootloader whose Drawing.Number is contained in the module's Bootloader string.
                var availableBootloader = firmwareList
                                            .Where(f => f.CompatibleBootLoaderList.Where(b => b.CompatibleBootLoaderList.Exists(bx => identity.Bootloader.Contains(Drawing.Number(bx)))).Any())
                                            .Where(c => c.CurrentReleaseVersion)
                                            .ToList();

                if(availableBootloader.Any())
                {
                    _upgradeFiles.CiFirmwareSet = availableBootloader.ToList();
                    _upgradeFiles.CurrentReleaseCiFirmware = FirmwareMatchHelper.GetHighestIssue(availableBootloader);
                    ProposedClientInterfaceFirmwareFound?.Invoke(_upgradeFiles.CurrentReleaseCiFirmware);
                    // This is always false here, because the module is running its bootloader
                    // rather than any firmware.
                    IsProposedClientInterfaceFirmwareUpToDate?.Invoke(false);
                }
                else
                {
                    DidNotFindCompatibleClientFirmware?.Invoke();
                }

                _upgradeFiles.PumpCiApplicationId = identity.Application;
                _upgradeFiles.Identity = identity;

                return;
            }

            // Normal case: candidates must be compatible with the power board, bootloader and
            // running application.
            var firmware = UpdateFinder.GetCompatibleFirmware(identity.PowerPca, identity.Bootloader, identity.Application, firmwareList).ToList();
            if(!firmware.Any())
            {
                DidNotFindAnyCompatibleClientInterfaceFirmware?.Invoke();
                return;
            }

            FirmwareSet matchResult = FirmwareMatchHelper.MatchFirmware(firmware, identity);
            if(matchResult.Sets.Any())
            {
                _upgradeFiles.CiFirmwareSet = matchResult.Sets.ToList();

                string fwString;
                // With several sets, or no single matched firmware, the first set is proposed and
                // the name lists every set's number. For example, two sets numbered N1 and N2 give
                // "N1, N2".
                if(matchResult.Firmware == null || matchResult.Sets.Count > 1)
                {
                    _upgradeFiles.CurrentReleaseCiFirmware = _upgradeFiles.CiFirmwareSet[0];
                    if(matchResult.Sets.Count > 1)
                    {
                        _upgradeFiles.MultipleMatchingCiFirmwareSets = true;
                    }

                    fwString = string.Join(", ", _upgradeFiles.CiFirmwareSet.Select(sw => sw.FirmwareNumber));
                }
                else
                {
                    _upgradeFiles.CurrentReleaseCiFirmware = matchResult.Firmware;
                    fwString = _upgradeFiles.CurrentReleaseCiFirmware.FirmwareNumber;
                }

                ProposedClientInterfaceFirmwareFound?.Invoke(_upgradeFiles.CurrentReleaseCiFirmware);
                ProposedClientInterfaceFirmwareCurrentName?.Invoke(fwString);

                // The proposal counts as up to date only when its number equals the running
                // application.
                if(Drawing.Equal(_upgradeFiles.CurrentReleaseCiFirmware.FirmwareNumber, identity.Application))
                {
                    IsProposedClientInterfaceFirmwareUpToDate?.Invoke(true);
                }
                else
                {
                    IsProposedClientInterfaceFirmwareUpToDate?.Invoke(false);
                }
            }
            else
            {
                DidNotFindMatchingClientInterfaceFirmware?.Invoke();
            }

            // This is skipped by the early returns above, so PumpCiApplicationId is not written
            // when the catalogue is empty or nothing compatible is found.
            _upgradeFiles.PumpCiApplicationId = identity.Application;
        }

        /// <summary>
        /// Collects the controller firmware candidates as ParamSetDictionary keys, or settles the
        /// proposal directly when the controller runs its bootloader.
        /// </summary>
        private void FindMcaFirmware(IPumpIdentity identity)
        {
            try
            {
                _upgradeFiles.DspBootloader = false;

                // Unlike the client-interface path, only entries flagged ReleaseVersion are
                // considered here.
                var firmwareList = _nEXTEmbeddedSoftware.GetnEXTEmbeddedSoftwareList().Where(f => f.ReleaseVersion).ToList();

                if(!firmwareList.Any())
                {
                    DidNotFindAnyFirmware?.Invoke();
                    return;
                }

                // In bootloader state the proposal is settled inside McaBootloaderStateIdentified,
                // and no firmware keys are added, so ParamSetDictionary later holds only the
                // on-board entry.
                if(McaBootloaderStateIdentified(identity, firmwareList))
                {
                    return;
                }

                var family = Drawing.Family(identity.Module);
                List<nEXTEmbeddedSoftware> firmware;
                // For these two families the drive module is part of the compatibility check.
                // Other families match on control board, bootloader and application only.
                if(family == ((int)Family.Family_39649000).ToString() || family == ((int)Family.Family_39659000).ToString())
                {
                    firmware = UpdateFinder.GetCompatibleFirmware(identity.ControlPca, identity.Module, identity.Bootloader, identity.Application, firmwareList).ToList();
                }
                else
                {
                    firmware = UpdateFinder.GetCompatibleFirmware(identity.ControlPca, identity.Bootloader, identity.Application, firmwareList).ToList();
                }

                if(!firmware.Any())
                {
                    DidNotFindAnyCompatibleFirmware?.Invoke();
                    return;
                }

                FirmwareSet matchResult = FirmwareMatchHelper.MatchFirmware(firmware, identity);

                if(matchResult.Sets.Any())
                {
                    foreach(var fw in matchResult.Sets)
                    {
                        // Keys start with empty lists as placeholders, and FindMcaParameterSets
                        // fills them. Dictionary.Add throws on an equal key, which the catch below
                        // reports as DidNotFindAnyFirmware.
                        _upgradeFiles.ParamSetDictionary.Add(fw, new List<nEXTParameterInformation>());
                    }
                }
                else
                {
                    DidNotFindMatchingFirmware?.Invoke();
                }

                _upgradeFiles.PumpMcaApplicationId = identity.Application;
            }
            catch
            {
                // Any exception in this method is reported the same way as an empty catalogue.
                DidNotFindAnyFirmware?.Invoke();
            }
        }

        /// <summary>
        /// Joins the names from GetProposedFirmware, each with its double-quote characters removed
        /// and trimmed. For example, a name wrapped in quotes and a plain name B give the unquoted
        /// name followed by ", B". No entries give an empty string.
        /// </summary>
        private string GetProposedFirmwareNames(IPumpIdentity identity, UpgradeFiles upgradefiles, bool forParamsOnly)
        {
            string pfwNames = string.Empty;

            var fws = GetProposedFirmware(identity, upgradefiles, forParamsOnly);
            if(!fws.Any())
            {
                pfwNames = forParamsOnly ? string.Empty : string.Empty;
                return pfwNames.Trim();
            }

            pfwNames = string.Join(", ", fws.Select(sw => sw.Name.Replace("\"", string.Empty).Trim()));

            return pfwNames.Trim();
        }

        /// <summary>
        /// With forParamsOnly set, the result is always empty. Otherwise it returns dictionary
        /// keys: all of them when identity.InBootloader is set, else only keys with a non-empty ID,
        /// which excludes the on-board entry built by FindMcaParameterSets.
        /// </summary>
        private List<nEXTEmbeddedSoftware> GetProposedFirmware(IPumpIdentity identity, UpgradeFiles upgradefiles, bool forParamsOnly)
        {
            List<nEXTEmbeddedSoftware> results = new List<nEXTEmbeddedSoftware>();

            Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>> psDict = upgradefiles.ParamSetDictionary;
            if(!forParamsOnly)
            {
                List<nEXTEmbeddedSoftware> fws = new List<nEXTEmbeddedSoftware>((identity.InBootloader) ? psDict.Select(o => o.Key).ToList() : psDict.Where(o => o.Key.ID != Guid.Empty).Select(o => o.Key).ToList());
                if(fws.Any())
                {
                    results.AddRange(fws.ToList());
                }
            }

            return results;
        }

        /// <summary>
        /// Chooses parameter sets either for the firmware already on board (forParamsOnly) or for
        /// the upgrade firmware keys. Each list passes through GroupParamUpgradeChoices.
        /// </summary>
        private List<nEXTParameterInformation> GetProposedParameterSets(IPumpIdentity identity, UpgradeFiles upgradefiles, bool forParamsOnly)
        {
            List<nEXTParameterInformation> results = new List<nEXTParameterInformation>();

            Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>> psDict = upgradefiles.ParamSetDictionary;
            List<nEXTParameterInformation> paramUpgradeChoices = new List<nEXTParameterInformation>();

            if(forParamsOnly)
            {
                // Reads only the on-board entry, the key whose ID is Guid.Empty.
                var matchedParamSets = psDict.FirstOrDefault(o => o.Key.ID == Guid.Empty);
                if(!matchedParamSets.Value.Any())
                {
                    return results;
                }

                var paramSetChoiceList = matchedParamSets.Value;
                GroupParamUpgradeChoices(identity, paramSetChoiceList, paramUpgradeChoices);

                results.AddRange(paramUpgradeChoices);
            }
            else
            {
                // Upgrade candidates are the keys with a real ID. Their lists are grouped only if
                // at least one of them is non-empty.
                var matchedFw = psDict.Where(o => o.Key.ID != Guid.Empty);

                List<List<nEXTParameterInformation>> pcls = new List<List<nEXTParameterInformation>>();
                foreach(var fw in matchedFw)
                {
                    pcls.Add(fw.Value);
                }

                if(pcls.Any(pcl => pcl.Any()))
                {
                    foreach(var paramSetChoiceList in pcls)
                    {
                        GroupParamUpgradeChoices(identity, paramSetChoiceList, paramUpgradeChoices);
                    }

                    // Distinct drops entries collected more than once across firmware keys and
                    // keeps first-seen order.
                    var possibleParamUpgrades = paramUpgradeChoices?.Distinct().ToList();
                    if(possibleParamUpgrades.Any())
                    {
                        results.AddRange(possibleParamUpgrades);
                    }
                }
            }

            return results;
        }

        /// <summary>
        /// Same joining rule as GetProposedFirmwareNames, applied to ParameterSetName, with an
        /// empty string when nothing is proposed.
        /// </summary>
        private string GetProposedParameterSetNames(IPumpIdentity identity, UpgradeFiles upgradefiles, bool forParamsOnly)
        {
            var paramSets = GetProposedParameterSets(identity, upgradefiles, forParamsOnly);
            if(!paramSets.Any())
            {
                return string.Empty;
            }

            string pfwNames = string.Join(", ", paramSets.Select(sw => sw.ParameterSetName.Replace("\"", string.Empty).Trim()));
            return pfwNames.Trim();
        }

        /// <summary>
        /// Reduces a list to the highest issue per drawing number and prefers the pump's own
        /// number. For example, entries (N1, issue B), (N1, issue C) and (N2, issue A), with the
        /// pump on N1, add only (N1, issue C). If no entry has N1, both (N1, issue C) and (N2,
        /// issue A) are added.
        /// </summary>
        private void GroupParamUpgradeChoices(IPumpIdentity identity, List<nEXTParameterInformation> paramSetChoiceList, List<nEXTParameterInformation> paramUpgradeChoices)
        {
            if(paramSetChoiceList.Any())
            {
                // Sorting by number and then issue, both descending, puts the highest issue first
                // in each number group, and First keeps it.
                var grouping = paramSetChoiceList
                    .OrderByDescending(f => Drawing.Number(f.ParameterSetName))
                    .ThenByDescending(f => Drawing.Issue(f.ParameterSetName))
                    .GroupBy(o => Drawing.Number(o.ParameterSetName))
                    .Select(o => o.First()).ToList();
                if(grouping.Any(p => Drawing.Number(p.ParameterSetName) == Drawing.Number(identity.ParameterSet)))
                {
                    paramUpgradeChoices.AddRange(grouping.Where(p => Drawing.Number(p.ParameterSetName) == Drawing.Number(identity.ParameterSet)).ToList());
                }
                else
                {
                    paramUpgradeChoices.AddRange(grouping);
                }
            }
        }

        /// <summary>
        /// Builds an entry for the firmware the controller already runs, finds parameter sets for
        /// it and for every candidate firmware, then raises the proposal events and records the
        /// current choices. Any exception is swallowed without an event.
        /// </summary>
        private void FindMcaParameterSets(IPumpIdentity identity)
        {
            try
            {
                string applicationNumber = Drawing.Number(identity.Application);
                string bootLoader = Drawing.Number(identity.Bootloader);
                string processorBoard = Drawing.Number(identity.ControlPca);
                string driveModule = Drawing.Number(identity.Module);

                // The ID Guid.Empty marks this on-board entry, and its compatibility lists hold
                // the identity's own numbers, so parameter sets for the installed firmware are
                // found alongside those for upgrade candidates.
                nEXTEmbeddedSoftware onBoardFirmware = new nEXTEmbeddedSoftware()
                {
                    CurrentReleaseVersion = false,
                    FirmwareName = identity.Application,
                    FirmwareNumber = identity.Application,
                    Description = identity.Application,
                    Name = identity.Application,
                    ID = Guid.Empty,
                    CompatibleDriveFirmwareList = new List<CompatibleDriveFirmware>() { new CompatibleDriveFirmware() { Address = string.Empty, CompatibleDriveFirmwareList = new List<string>() { applicationNumber }, CompatibleDriveFirmwareNumbers = applicationNumber } },
                    CompatibleBootLoaderList = new List<CompatibleBootLoader>() { new CompatibleBootLoader(string.Empty, bootLoader) },
                    CompatibleProcessorBoardList = new List<CompatibleProcessorBoard>() { new CompatibleProcessorBoard(string.Empty, processorBoard) },
                    CompatibleDriveModuleList = new List<CompatibleDriveModule>() { new CompatibleDriveModule(string.Empty, driveModule) }
                };

                var oname = onBoardFirmware.ToString();
                _upgradeFiles.OnBoardFirmware = onBoardFirmware;
                _upgradeFiles.ParamSetDictionary.Add(onBoardFirmware, new List<nEXTParameterInformation>());

                var parameterSets = _nEXTParameterInformation.GetnEXTParameterInformationList();

                // A new dictionary is filled and swapped in, because the dictionary being
                // enumerated cannot be modified inside the loop.
                Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>> dict = new Dictionary<nEXTEmbeddedSoftware, List<nEXTParameterInformation>>();
                foreach(var current in _upgradeFiles.ParamSetDictionary)
                {
                    var parameterSet = current.Key;
                    // Module and Bootloader are passed as reported, while the control board goes
                    // in as its Drawing.Number.
                    var paramaterList = UpdateFinder.FindParameterSets(identity.Module, parameterSet.FirmwareNumber, identity.Bootloader, processorBoard, parameterSets).ToList();
                    dict.Add(parameterSet, paramaterList);
                }

                _upgradeFiles.ParamSetDictionary = dict;

                string pname = GetProposedParameterSetNames(identity, _upgradeFiles, false);
                UpdateUiProposedParameterSets(identity, pname);

                string fwname = GetProposedFirmwareNames(identity, _upgradeFiles, false);
                // In bootloader state the firmware proposal was already reported by
                // McaBootloaderStateIdentified, so it is not reported again.
                if (!identity.InBootloader) UpdateUiProposedFirmware(identity, fwname);

                // Runs last, once ParamSetDictionary holds the final parameter lists.
                SetCurrentUpgradeItems(_upgradeFiles.Identity, _upgradeFiles, false);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns true and settles the controller proposal when Application equals Bootloader. It
        /// also sets identity.InBootloader, which later makes GetProposedFirmware return every key
        /// and keeps FindMcaParameterSets from reporting firmware.
        /// </summary>
        private bool McaBootloaderStateIdentified(IPumpIdentity identity, List<nEXTEmbeddedSoftware> availableFirmware)
        {
            if(identity.Application == identity.Bootloader)
            {
                identity.InBootloader = true;
                _upgradeFiles.DspBootloader = true;
                PumpIsRunningBootloaderSoftware?.Invoke();

                // Uses the same bootloader-compatibility filter as the client-interface path,
                // applied to the release-filtered list.
                var dspAvailableBootloader = availableFirmware
                                            .Where(f => f.CompatibleBootLoaderList.Where(b => b.CompatibleBootLoaderList.Exists(bx => identity.Bootloader.Contains(Drawing.Number(bx)))).Any())
                                            .Where(c => c.CurrentReleaseVersion)
                                            .ToList();
                if(dspAvailableBootloader.Any())
                {
                    _upgradeFiles.FirmwareSet = dspAvailableBootloader.ToList();
                    _upgradeFiles.CurrentReleaseFirmware = FirmwareMatchHelper.GetHighestIssue(dspAvailableBootloader);
                    ProposedFirmwareCurrentName?.Invoke(_upgradeFiles.CurrentReleaseFirmware.FirmwareNumber.Replace("\"", string.Empty));
                    // This is always false, because the controller runs its bootloader rather than
                    // any firmware.
                    IsProposedFirmwareUpToDate?.Invoke(false);
                }
                else
                {
                    DidNotFindAnyCompatibleFirmware?.Invoke();
                }

                _upgradeFiles.PumpMcaApplicationId = identity.Application;

                return true;
            }

            return false;
        }

        /// <summary>
        /// The set counts as up to date only when the name has at most one comma-separated entry
        /// and Drawing.Equal matches it with the pump's parameter set. For example, "P1, P2" is
        /// always false. An empty name is still compared as it is.
        /// </summary>
        private void UpdateUiProposedParameterSets(IPumpIdentity identity, string currentName)
        {
            ProposedParamSetName?.Invoke(currentName);

            var foundParamSets = currentName.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if(foundParamSets.Length <= 1 && Drawing.Equal(currentName, identity.ParameterSet))
            {
                IsProposedParamSetUpToDate?.Invoke(true);
                return;
            }

            IsProposedParamSetUpToDate?.Invoke(false);
        }

        /// <summary>
        /// Applies the same up-to-date rule against the running application. An empty name instead
        /// raises NoProposedFirmware and no up-to-date event.
        /// </summary>
        private void UpdateUiProposedFirmware(IPumpIdentity identity, string currentName)
        {
            ProposedFirmwareCurrentName?.Invoke(currentName);
            if(string.IsNullOrEmpty(currentName))
            {
                NoProposedFirmware?.Invoke();
                return;
            }

            var foundFw = currentName.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if(foundFw.Length <= 1 && Drawing.Equal(currentName, identity.Application))
            {
                IsProposedFirmwareUpToDate?.Invoke(true);
                return;
            }

            IsProposedFirmwareUpToDate?.Invoke(false);
        }

        /// <summary>
        /// Called from FindMcaParameterSets with forParamsOnly false, so the parameter set comes
        /// from the upgrade firmware keys, in grouped order.
        /// </summary>
        private void SetCurrentUpgradeItems(IPumpIdentity identity, UpgradeFiles upgradefiles, bool forParamsOnly)
        {
            // Sets the first proposed parameter set and firmware, or null when there is none. A
            // firmware already proposed while the controller runs its bootloader is kept.
            _upgradeFiles.CurrentParameterSet = GetProposedParameterSets(identity, upgradefiles, forParamsOnly).FirstOrDefault();
            var proposedFirmware = GetProposedFirmware(identity, upgradefiles, forParamsOnly).FirstOrDefault();
            if(!_upgradeFiles.DspBootloader || _upgradeFiles.CurrentReleaseFirmware == null)
            {
                _upgradeFiles.CurrentReleaseFirmware = proposedFirmware;
            }
        }
    }
}
