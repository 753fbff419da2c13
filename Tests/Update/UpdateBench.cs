using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Access;
using Common;
using ConfigurationSettings;
using ConnectionManager;
using CoreComponents.DomainEntities;
using CoreComponents.UseCaseInteractors;
using EvvaNor;
using FeuuData;
using FeuuDataInterfaces;
using InterfaceAdapters.UserAccess;
using ModbusDeviceInterfaces;
using ModbusFramework;
using ModbusFramework.ResponseHandler;
using PumpUpdateManagers;
using PumpUpdater;
using PumpUpdateScanner;
using SerialDeviceInterfaces;
using SystemLogger;
using Tests.Database;
using Xunit;

namespace Tests.Update
{
    /// <summary>
    /// The pump-software update part joined as the program's container joins it, on the pump
    /// stand-in and an update database synced from the sync server stand-in: one driver wrapper
    /// (Standard priority) shared by the updater wrapper and the gateway, one progress notifier,
    /// one UpgradeFiles shared by the search and both update controllers. What the gateway and
    /// the search report is recorded in order, one line each.
    /// </summary>
    public sealed class UpdateBench : IDisposable
    {
        private readonly ParameterSetUpdateController _parameterSetUpdates;

        public PumpLine Line { get; }
        public FeuuDatabase Database { get; } = new FeuuDatabase();
        public ModbusFrameworkController Controller { get; }
        public ModbusDriverWrapper Driver { get; }
        public UpgradeFiles UpgradeFiles { get; } = new UpgradeFiles();
        public PumpUpdaterGateway Gateway { get; }
        public PumpUpdateSearchController Search { get; }
        public ConcurrentQueue<string> Events { get; } = new ConcurrentQueue<string>();

        /// <param name="pumpData">The pump's data file; the stand-in's own when not given</param>
        public UpdateBench(string pumpData = null)
        {
            using (new SyncServer())
            {
                new SyncDataController(new SyncServiceClientWrapper(), Database.Firmware, Database.ParameterSets, Database.Files, Database.FileTypes)
                    .DoSync().Wait();
            }
            Line = new PumpLine(dataFile: pumpData);
            var logger = new SystemLogWrapper();
            var commsDriver = ModbusStack.CreateDriver();
            Controller = new ModbusFrameworkController(commsDriver);
            Controller.Connect(Line.Port, 19200, 8, LinkParity.None, LinkStopBits.One, 1);

            Driver = new ModbusDriverWrapper(commsDriver, logger, TransactionPriority.Standard);
            var notifier = new SoftwareUpdateProgressNotifier();
            var selector = new PumpUpdateModuleSelector(notifier, new ModbusResponseHandlerFactory(), logger, new NextSoftwareScanner(), new NxdsClientInterfaceScanner());
            var wrapper = new PumpUpdaterWrapper(Driver, selector, notifier);
            _parameterSetUpdates = new ParameterSetUpdateController(wrapper, UpgradeFiles, Database.ParameterSets, Database.Files);
            Gateway = new PumpUpdaterGateway(Driver, wrapper,
                new FirmwareUpdateController(wrapper, UpgradeFiles, Database.Firmware, Database.Files),
                _parameterSetUpdates,
                new LoadUpdateItemController(new FirmwareLoader(Database.Firmware, Database.Files, Database.FileTypes),
                    new ParameterSetLoader(Database.ParameterSets, Database.Files, Database.FileTypes)));
            Search = new PumpUpdateSearchController(selector, Gateway, UpgradeFiles, Database.Firmware, Database.ParameterSets);
            Gateway.DeviceChanged(1, Line.Port);

            Gateway.OnUpdateBegin += (file, count) => Events.Enqueue($"begin {file} {count}");
            Gateway.OnUpdateProgress += (file, record, files) => Events.Enqueue($"progress {file} {record}");
            Gateway.OnUpdateComplete += () => Events.Enqueue("complete");
            Gateway.OnUpdateError += reason => Events.Enqueue($"error {reason}");
            Search.OnPumpIdentified += identity => Events.Enqueue($"pump {identity.Application} / {identity.ParameterSet}");
            Search.OnMcaError += () => Events.Enqueue("pump error");
            Search.PumpIsRunningBootloaderSoftware += () => Events.Enqueue("pump runs its bootloader");
            Search.DidNotFindAnyCompatibleFirmware += () => Events.Enqueue("no compatible firmware");
            Search.NoProposedFirmware += () => Events.Enqueue("no proposed firmware");
            Search.ProposedFirmwareCurrentName += name => Events.Enqueue($"proposed firmware {name}");
            Search.IsProposedFirmwareUpToDate += upToDate => Events.Enqueue($"firmware up to date {upToDate}");
            Search.ProposedParamSetName += name => Events.Enqueue($"proposed parameter set {name}");
            Search.IsProposedParamSetUpToDate += upToDate => Events.Enqueue($"parameter set up to date {upToDate}");
        }

        public InEXTEmbeddedSoftware Firmware(string number) =>
            Database.Firmware.GetnEXTEmbeddedSoftwareList().Single(firmware => firmware.FirmwareNumber == number);

        public InEXTParameterInformation ParameterSet(string name) =>
            Database.ParameterSets.GetnEXTParameterInformationList().Single(set => set.ParameterSetName == name);

        /// <summary>
        /// The update's use case over the bench's parts, with a connection broker of its own on
        /// which no device is activated, as the program's container builds it.
        /// </summary>
        public PumpUpdaterInteractor Interactor(IAccessControl access)
        {
            var logger = new SystemLogWrapper();
            var config = Configuration.Create(logger);
            var broker = new DeviceConnectionBroker(config, new AvailableDevices(), new SelronexPumpGateway(config, Controller, new PumpRequestHelper(), logger),
                logger, new CommsSettingsDataConfigModel(new ExternalConfigFileReader(), logger));
            return new PumpUpdaterInteractor(Search, _parameterSetUpdates, Gateway, broker, new PumpUpdateSettings(), new AccessLevelsGateway(), access, logger);
        }

        /// <summary>
        /// True once a recorded line starts with the text, false when none does after the timeout.
        /// </summary>
        public bool Saw(string start, int timeoutMs = 40000) => Jobs.Until.True(() => Events.Any(line => line.StartsWith(start)), timeoutMs);

        /// <summary>
        /// Runs the search at address 1 and waits until it has reported on the pump's firmware
        /// after its parameter set, which it does last.
        /// </summary>
        public void Searched()
        {
            Search.Search(1);
            Jobs.Until.True(() => Events.SkipWhile(line => !line.StartsWith("parameter set up to date"))
                .Any(line => line.StartsWith("firmware up to date") || line == "no proposed firmware"), 10000);
        }

        /// <summary>
        /// The recorded lines that start with the text, in order.
        /// </summary>
        public string[] Lines(string start) => Events.Where(line => line.StartsWith(start)).ToArray();

        /// <summary>
        /// The file records that reached the stand-in, in order, as "file/record".
        /// </summary>
        public string[] FileRecordsWritten() => Line.PumpOutput
            .Where(line => line.StartsWith("FC15 write file record"))
            .Select(line => line.Split(' ')[4])
            .ToArray();

        /// <summary>
        /// Registers read back from the pump through the comms chain.
        /// </summary>
        public ushort[] ReadRegisters(ushort address, ushort count) => ModbusStack.ReadRegisters(Controller, Line.Port, address, count);

        /// <summary>
        /// Registers read back as text, two characters each, high byte first.
        /// </summary>
        public string ReadText(ushort address, ushort count) =>
            ASCIIDataConverter.GetASCIIEncodedFromArray(ReadRegisters(address, count)).TrimEnd('\0');

        /// <summary>
        /// The stand-in's data file with texts replaced, written to a new temporary file.
        /// </summary>
        public static string PumpData(params (string From, string To)[] replacements)
        {
            var text = File.ReadAllText(Path.Combine(PumpLine.RepositoryRoot, "stubs", "PumpSimulator", "pump.json"));
            foreach (var (from, to) in replacements)
            {
                if (!text.Contains(from))
                {
                    throw new ArgumentException("The stand-in's data has no " + from);
                }
                text = text.Replace(from, to);
            }
            var file = Path.Combine(Path.GetTempPath(), "nst2-pump-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, text);
            return file;
        }

        public void Dispose()
        {
            Gateway.Abort();
            Controller.Close();
            Line.Dispose();
        }
    }

    /// <summary>
    /// A theory that needs the database: System.Data.SQLite's native interop exists for x86-64 only.
    /// </summary>
    public sealed class DatabaseTheoryAttribute : TheoryAttribute
    {
        public DatabaseTheoryAttribute()
        {
            Skip = DatabaseFactAttribute.SkipReason;
        }
    }
}
