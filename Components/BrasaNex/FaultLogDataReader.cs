/*
 * Reads identification, lifetime counters and the stored fault log from a pump over a Modbus
 * transaction, and hands the results to callbacks the caller supplies. Open starts a background
 * transaction. Identify, IdentifyClient or EnumerateLogEntries then set a processing state and
 * queue register reads, and HandleDataReceivedFromPump routes each reply according to that state.
 * Identity replies are written by reflection into PumpIdData, PumpHistory and DriveHistory fields
 * through ParameterInformationMap, and the identity callback fires on the reply for the chosen
 * last register. Fault log entries are selected one index at a time by a holding-register write,
 * filled through LogEntryMap and delivered one by one, with a null marking the end.
 */
using DeviceDataModel;
using DeviceDataModel.FaultLog;
using BrasaNex.ExtensionMethods;
using BrasaNex.Resources;
using ModbusDeviceInterfaces;
using PumpDataInterfaces;
using SystemLogger;
using System;
using System.Collections.Generic;
using DeviceDataModel.History;
using DeviceDataModel.Identity;

namespace BrasaNex
{
    //Implements IFaultLogDataReader and IDisposable.
    public partial class FaultLogDataReader : IFaultLogDataReader, IDisposable
    {
        //Holds identification data for drive.
        private DriveHistory _driveHistory;

        //Holds identification data for pump.
        private PumpHistory _pumpHistory;

        //Encapuslates identification data for the pump.
        private PumpIdData _identifier;

        //Holds the full scale readings.
        private FullScaleValues _fsv;

        //The map that provides the bindings between the canned device 
        //data for identification and the data model.
        private Dictionary<ushort, ParameterInformation> _parameterInformationMap;

        //The map that provides the bindings between the canned device 
        //data for log entries and the data model.
        private Dictionary<ushort, LogEntryInformation> _logEntryMap;

        //The communication driver.
        private IModbusFrameworkController _commsDriver;

        //Holds fault log count.
        private UInt16 _currentLogEntry;

        //Holds the total fault logs.
        private UInt16 _totalFaults;

        //The handler action for the FaultLogEntry.
        private Action<FaultLogEntry> _faultLogEntryHandler;

        //The handler action for the identification data.
        private Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> _identityHandler;

        //Describes the last log entry register.
        private const int LastLogEntryRegister = 0x1E1E;

        //Holds a reference to the logger.
        private ISystemLogWrapper _logger;

        //Holds the current state for processing.
        private ProcessingState _processingState;

        //A transaction for processing.
        private ITransaction _modbusTransaction;

		//Holds a reference to the log entry.
        private FaultLogEntry _faultLogEntry = new FaultLogEntry();

        /// <summary>
        /// Supplies the device id, Modbus address and channel for the transaction, every read and
        /// every write. It must be set before Open, because the transaction is only started when it
        /// is non-null, and while it is null ReadInputRegisters sends nothing.
        /// </summary>
        public DeviceData CurrentDevice { get; set; }

        //Describes the last identity register.
        private int _lastIdentityRegister = 0x40;

        //Initialises a new instance of the FaultLogDataReader class.
        public FaultLogDataReader(ISystemLogWrapper logger, IModbusFrameworkController driver = null)
        {
            _logger = logger;
            // The driver may be left null here, because Open takes the driver to use and replaces
            // this one.
            _commsDriver = driver;
        }

        //Provides the map for information about known parameters.
        protected Dictionary<ushort, ParameterInformation> ParameterInformationMap
        {
            // Keys are the start registers requested by Identify and IdentifyClient, so a reply is
            // matched by its start address alone. Each entry names a target object, a field name
            // taken from a resource string, and a converter: string blocks use AsString,
            // single-register counts take data[0], and two-register values go through ToUInt32.
            get
            {
                // The map is built on first access and then kept until the next Open.
                // Each lifetime entry holds whatever history object reference was current at that
                // moment, so Open clears the map whenever it replaces the history objects.
                return _parameterInformationMap ?? (_parameterInformationMap = new Dictionary<ushort, ParameterInformation>
                {
                    //Pump Version Data map.
                    { 0x18E0, new ParameterInformation(Identifier.ParameterSet, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x18F0, new ParameterInformation(Identifier.ParameterSet, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x0020, new ParameterInformation(Identifier.ParameterSet, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x0028, new ParameterInformation(Identifier.ParameterSet, ResourceStrings.ParameterInformationMapDate, data => data.AsString())},

                    //Control Software Version Data map.
                    { 0x18C0, new ParameterInformation(Identifier.ControlSoftware, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x18D0, new ParameterInformation(Identifier.ControlSoftware, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x0030, new ParameterInformation(Identifier.ControlSoftware, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x0038, new ParameterInformation(Identifier.ControlSoftware, ResourceStrings.ParameterInformationMapDate, data => data.AsString())},

                    //Control Software Bootloader Data map.
                    { 0x1930, new ParameterInformation(Identifier.Bootloader, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x1940, new ParameterInformation(Identifier.Bootloader, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x1950, new ParameterInformation(Identifier.Bootloader, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x1958, new ParameterInformation(Identifier.Bootloader, ResourceStrings.ParameterInformationMapDate, data => data.AsString())},

                    //Mechanism Version Data map.
                    { 0x0010, new ParameterInformation(Identifier.Pump, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x0400, new ParameterInformation(Identifier.Pump, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x0410, new ParameterInformation(Identifier.Pump, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x0418, new ParameterInformation(Identifier.Pump, ResourceStrings.ParameterInformationMapSerialNumber, data => data.AsString())},

                    //Drive Version Data map.
                    { 0x1900, new ParameterInformation(Identifier.Drive, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x1910, new ParameterInformation(Identifier.Drive, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x1920, new ParameterInformation(Identifier.Drive, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x1928, new ParameterInformation(Identifier.Drive, ResourceStrings.ParameterInformationMapSerialNumber, data => data.AsString())},

                    //Motor Version Data map.
                    { 0x1830, new ParameterInformation(Identifier.Motor, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x1840, new ParameterInformation(Identifier.Motor, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x1850, new ParameterInformation(Identifier.Motor, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x1858, new ParameterInformation(Identifier.Motor, ResourceStrings.ParameterInformationMapSerialNumber, data => data.AsString())},

                    //Control PCA Version Data map.
                    { 0x1890, new ParameterInformation(Identifier.ControlPca, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x18A0, new ParameterInformation(Identifier.ControlPca, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x18B0, new ParameterInformation(Identifier.ControlPca, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x18B8, new ParameterInformation(Identifier.ControlPca, ResourceStrings.ParameterInformationMapSerialNumber, data => data.AsString())},

                    //Power PCA Version Data map.
                    { 0x1860, new ParameterInformation(Identifier.PowerPca, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x1870, new ParameterInformation(Identifier.PowerPca, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x1880, new ParameterInformation(Identifier.PowerPca, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x1888, new ParameterInformation(Identifier.PowerPca, ResourceStrings.ParameterInformationMapSerialNumber, data => data.AsString())},

                    //Drive Version Lifetime Data map.
                    { 0x0080, new ParameterInformation(_driveHistory, ResourceStrings.FaultLogDataReaderRunSeconds, data => data.ToUInt32())},
                    { 0x0082, new ParameterInformation(_driveHistory, ResourceStrings.FaultLogDataReaderPoweredSeconds, data => data.ToUInt32())},
                    { 0x0084, new ParameterInformation(_driveHistory, ResourceStrings.ParameterInformationMapFaultTotalCount, data => data[0])},
                    { 0x0085, new ParameterInformation(_driveHistory, ResourceStrings.ParameterInformationMapFaultCount, data => data[0])},
                    { 0x0086, new ParameterInformation(_driveHistory, ResourceStrings.ParameterInformationMapLifeRemaining, data => data.ToUInt32())},

                    //Pump Version Lifetime Data map.
                    { 0x1cc0, new ParameterInformation(_pumpHistory, ResourceStrings.FaultLogDataReaderRunSeconds, data => data.ToUInt32())},
                    { 0x1cc2, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapStartStopCycles, data => data[0])},
                    { 0x1cc3, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapStartStopRemain, data => data[0])},
                    { 0x1cc4, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapRunSecondsRemaining, data => data.ToUInt32())},
                    { 0x1cc6, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapSecsSinceMajSvc, data => data.ToUInt32())},
                    { 0x1cc8, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapSecsToMajSvc, data => data.ToUInt32())},
                    { 0x1cca, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapSecsSinceMinSvc, data => data.ToUInt32())},
                    { 0x1ccc, new ParameterInformation(_pumpHistory, ResourceStrings.ParameterInformationMapSecsToMinSvc, data => data.ToUInt32())},

                    //Client Interface Firmware Version Data map.
                    { 0x0F00, new ParameterInformation(Identifier.ClientInterfaceSoftware, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x0F10, new ParameterInformation(Identifier.ClientInterfaceSoftware, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x0F20, new ParameterInformation(Identifier.ClientInterfaceSoftware, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x0F28, new ParameterInformation(Identifier.ClientInterfaceSoftware, ResourceStrings.ParameterInformationMapDate, data => data.AsString())},

                    //Client Interface Bootloader Version Data map.
                    { 0x0f30, new ParameterInformation(Identifier.ClientInterfaceBootloader, ResourceStrings.ParameterInformationMapName, data => data.AsString())},
                    { 0x0f40, new ParameterInformation(Identifier.ClientInterfaceBootloader, ResourceStrings.ParameterInformationMapDescription, data => data.AsString())},
                    { 0x0f50, new ParameterInformation(Identifier.ClientInterfaceBootloader, ResourceStrings.ParameterInformationMapDrawingNumber, data => data.AsString())},
                    { 0x0f58, new ParameterInformation(Identifier.ClientInterfaceBootloader, ResourceStrings.ParameterInformationMapDate, data => data.AsString())},
                });
            }
        }

        //Opens the connection to the fault log data.
        public IFaultLogDataReader Open(IModbusFrameworkController driver)
        {
            // Close runs while _commsDriver still refers to the previous driver, so the old
            // transaction is ended on the driver that started it before the new driver is stored.
            Close();
            _commsDriver = driver;
            _processingState = ProcessingState.Idle;
            // Fresh history and id objects are made for each connection, and the identity handler
            // later receives these same instances, filled field by field as replies arrive.
            _driveHistory = new DriveHistory();
            _pumpHistory = new PumpHistory();
            _identifier = new PumpIdData();
            _parameterInformationMap = null;
            // Needs both the new driver and CurrentDevice; every later read and write carries the
            // transaction started here.
            InitReadProcessTransaction();

            return this;
        }

        //Performs the identificatin opertion on the client interface.
        public IFaultLogDataReader IdentifyClient(Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> handler)
        {
            // The client-interface block ends at 0x0F58, so the identity handler fires on that
            // reply. No full scale read is queued here, so the handler receives whatever _fsv
            // already holds, which is null if no 0x0040 reply has been handled on this instance.
            _lastIdentityRegister = 0x0F58;
            _identityHandler = handler;
            // The state is set before any read is queued, so the replies are routed to
            // IdentityState.
            _processingState = ProcessingState.ReadIdentity;
            // Each group is a name and a description of 15 registers each, then a drawing number
            // of 8 and a date of 7, starting at the addresses the map expects.
            ReadInputRegisters(0x0F00, 15);
            ReadInputRegisters(0x0F10, 15);
            ReadInputRegisters(0x0F20, 8);
            ReadInputRegisters(0x0F28, 7);
            ReadInputRegisters(0x0f30, 15);
            ReadInputRegisters(0x0f40, 15);
            ReadInputRegisters(0x0f50, 8);
            ReadInputRegisters(0x0f58, 7);

            return this;
        }

        /// <summary>
        /// Starts a background-priority transaction that routes replies to
        /// HandleDataReceivedFromPump and driver errors to CommsDriverErrorReply. It keys the
        /// transaction by DeviceId, while reads use DeviceAddress. With CurrentDevice null it does
        /// nothing and _modbusTransaction keeps its previous value.
        /// </summary>
        public void InitReadProcessTransaction()
        {
            if (CurrentDevice != null)
            {
                _modbusTransaction = _commsDriver.StartTransaction(
                    CurrentDevice.DeviceId, 
                    CurrentDevice.Channel, 
                    TransactionPriority.Background, 
                    this.HandleDataReceivedFromPump,
                    this.CommsDriverErrorReply);
            }
        }

        //Performs the identificatin opertion on the pump and drive data.
        public virtual IFaultLogDataReader Identify(Action<PumpIdData, PumpHistory, DriveHistory, FullScaleValues> handler)
        {
            // The handler fires only on the 0x0040 reply, which is queued last here. A reply that
            // arrives after it still writes into the same objects, but only after the callback has
            // already run.
            _lastIdentityRegister = 0x0040;
            _identityHandler = handler;
            _processingState = ProcessingState.ReadIdentity;

            //Read version and lifetime system data
            ReadInputRegisters(0x0060, 1);
            // Eight version blocks follow, each queued as name, description, drawing number, then
            // serial number or date, with the same 15, 15, 8 and 7 register lengths as
            // IdentifyClient.
            ReadInputRegisters(0x18E0, 15);
            ReadInputRegisters(0x18F0, 15);
            ReadInputRegisters(0x0020, 8);
            ReadInputRegisters(0x0028, 7);
            ReadInputRegisters(0x18C0, 15);
            ReadInputRegisters(0x18D0, 15);
            ReadInputRegisters(0x0030, 8);
            ReadInputRegisters(0x0038, 7);
            ReadInputRegisters(0x1930, 15);
            ReadInputRegisters(0x1940, 15);
            ReadInputRegisters(0x1950, 8);
            ReadInputRegisters(0x1958, 7);
            ReadInputRegisters(0x0010, 15);
            ReadInputRegisters(0x0400, 15);
            ReadInputRegisters(0x0410, 8);
            ReadInputRegisters(0x0418, 7);
            ReadInputRegisters(0x1830, 15);
            ReadInputRegisters(0x1840, 15);
            ReadInputRegisters(0x1850, 8);
            ReadInputRegisters(0x1858, 7);
            ReadInputRegisters(0x1900, 15);
            ReadInputRegisters(0x1910, 15);
            ReadInputRegisters(0x1920, 8);
            ReadInputRegisters(0x1928, 7);
            ReadInputRegisters(0x1890, 15);
            ReadInputRegisters(0x18A0, 15);
            ReadInputRegisters(0x18B0, 8);
            ReadInputRegisters(0x18B8, 7);
            ReadInputRegisters(0x1860, 15);
            ReadInputRegisters(0x1870, 15);
            ReadInputRegisters(0x1880, 8);
            ReadInputRegisters(0x1888, 7);

            //Read lifetime data
            ReadInputRegisters(0x0080, 2);
            // Two-register reads match the ToUInt32 entries in the map, and one-register reads
            // match the data[0] entries. For example, 0x0080 spans 0x0080 and 0x0081, which is why
            // the next read starts at 0x0082.
            ReadInputRegisters(0x0082, 2);
            ReadInputRegisters(0x0084, 1);
            ReadInputRegisters(0x0085, 1);
            ReadInputRegisters(0x0086, 2);
            ReadInputRegisters(0x1cc0, 2);
            ReadInputRegisters(0x1cc2, 1);
            ReadInputRegisters(0x1cc3, 1);
            ReadInputRegisters(0x1cc4, 2);
            ReadInputRegisters(0x1cc6, 2);
            ReadInputRegisters(0x1cc8, 2);
            ReadInputRegisters(0x1cca, 2);
            ReadInputRegisters(0x1ccc, 2);
            // The five registers from 0x0040 feed FullScaleValues in IdentityState, and because
            // this is the last identity register for this method, the same reply fires the
            // handler.
            ReadInputRegisters(0x0040, 5);

            return this;
        }

        //Enumerates the log entries available in the pump.
        public IFaultLogDataReader EnumerateLogEntries(Action<FaultLogEntry> handler)
        {
            // The handler receives each completed entry and then null once enumeration ends,
            // including at once when the count is zero.
            _faultLogEntryHandler = handler;
            // In this state only the reply for 0x0085, the drive fault count in the lifetime map,
            // starts the entry reads, and FaultLogQueryProcessing then switches to
            // FaultLogProcess.
            _processingState = ProcessingState.FaultLogQuery;

            //Ask for fault log count
            ReadInputRegisters(0x0085, 1);
            

            return this;
        }

        //Aborts the current operation on the Fault Log Reader.
        public IFaultLogDataReader Abort()
        {
            return this;
        }

        //Closes the connection to the fault log data.
        public void Close()
        {
            // Setting Idle means any reply still in flight is ignored by
            // HandleDataReceivedFromPump. The driver, CurrentDevice and the full scale values stay
            // in place, so Open can run again afterwards.
            _processingState = ProcessingState.Idle;
            _driveHistory = null;
            _pumpHistory = null;
            _identifier = null;
            _faultLogEntryHandler = null;
            _identityHandler = null;
            
            if (_commsDriver != null)
            {
                // The transaction is ended only when one was started with a positive id and the
                // device is still known, since EndTransaction needs the channel from
                // CurrentDevice.
                if (_modbusTransaction != null && CurrentDevice != null && _modbusTransaction.TransactionId > 0)
                {
                    _commsDriver.EndTransaction(CurrentDevice.Channel, _modbusTransaction.TransactionId);
                }
            }
        }

        //Disposes this object.
        public void Dispose()
        {
            // Disposing is the same as Close; the driver itself is not disposed here.
            Close();
        }

        /// <summary>
        /// Handles one identity reply. It writes the converted value into the mapped field,
        /// captures full scale values from the 0x0040 block, and calls the identity handler when
        /// the address is the last register set by Identify or IdentifyClient. Other addresses
        /// outside the map, such as 0x0060, change nothing.
        /// </summary>
        private void IdentityState(ushort address, ushort[] dataValues)
        {
            AddToDictionary(address, dataValues);

            // Reading ParameterInformationMap here builds it on the first identity reply after
            // Open, so the lifetime entries bind to the history objects made by that Open.
            if (ParameterInformationMap.ContainsKey(address))
            {
                SetProperty(ParameterInformationMap[address].ParameterSet,
                    ParameterInformationMap[address].Name,
                    ParameterInformationMap[address].StringConverter(dataValues));
            }

            if (address == 0x0040)
            {
                // Built from the raw five-register block and its start address; a repeated 0x0040
                // reply replaces the earlier values.
                _fsv = new FullScaleValues(dataValues, address);
            }

            //Last data item for identification handler.
            if (address == _lastIdentityRegister)
            {
                // The handler gets the same objects that any later reply keeps writing into, not
                // copies.
                _identityHandler(Identifier, _pumpHistory, _driveHistory, _fsv);
            }
        }

        //Handles the fault log state.
        private void FaultLogState(ushort address, ushort[] dataValues)
        {
            AddToDictionary(address, dataValues);

            if (address == 0x0085)
            {
                // Applies the same cap of 32 entries as FaultLogQueryProcessing if a count reply
                // arrives while entries are being read.
                _totalFaults = Math.Min(dataValues[0], (UInt16)32);
            }

            // Each register of an entry is written into the current _faultLogEntry by field name,
            // and the reply's start address selects the field. For example, the two registers from
            // 0x1E01 become one value through ToUInt32.
            if (LogEntryMap.ContainsKey(address))
            {
                SetProperty(_faultLogEntry,
                    LogEntryMap[address].AttributeName,
                    LogEntryMap[address].StringConverter(dataValues));
            }

            //Last data item for fault log entry handler.
            if (address == LastLogEntryRegister)
            {
                // The 0x1E1E reply completes an entry. The handler gets it before the index
                // advances, so the entry's Count is the zero-based index it was requested with.
                _faultLogEntryHandler(_faultLogEntry);
                ++_currentLogEntry;

                // For example, with _totalFaults 3, entries 0, 1 and 2 are delivered; then
                // _currentLogEntry reaches 3, the condition fails and null marks the end.
                if (_currentLogEntry != _totalFaults && _totalFaults > 0)
                {
                    // A new object for each entry keeps every delivered entry apart from the one
                    // being filled next.
                    _faultLogEntry = new FaultLogEntry { Count = _currentLogEntry };
                    RequestFaultLogEntry(_currentLogEntry);
                }
                else
                {
                    // When every entry is read, null tells the handler that enumeration is over.
                    _faultLogEntryHandler(null);
                }
            }
        }

        private void AddToDictionary(ushort register, ushort[] values)
        {
        }

        //Handles the fault log count.
        private void FaultLogQueryProcessing(ushort address, ushort dataValue)
        {
            // The index is reset on every reply in this state, so enumeration starts from entry 0.
            _currentLogEntry = 0;

            if (address == 0x0085)
            {
                // The count is capped at 32, so a device reporting 40 faults yields entries 0 to
                // 31. The state switches before the first request, so those replies go to
                // FaultLogState.
                _totalFaults = Math.Min(dataValue, (UInt16)32);
                _processingState = ProcessingState.FaultLogProcess;

                if (_totalFaults > 0)
                {
                    _faultLogEntry = new FaultLogEntry { Count = _currentLogEntry };
                    // Entry 0 is requested here, and each later index is requested from
                    // FaultLogState when the previous entry completes.
                    RequestFaultLogEntry(_currentLogEntry);
                }
                else
                {
                    // With no faults, the end marker is sent at once and no entry is requested.
                    _faultLogEntryHandler(null);
                }
            }
        }


        //Sends the read register from the communications driver.
        protected bool ReadInputRegisters(UInt16 address, UInt16 length = 1)
        {
            // Queues a read of length registers from address on the current transaction. The data
            // comes back through the HandleDataReceivedFromPump callback, not through this return
            // value.
            var retVal = false;

            try
            {
                if (CurrentDevice != null)
                {
                    _commsDriver.ReadData(
                        CurrentDevice.DeviceAddress,
                        CurrentDevice.Channel,
                        _modbusTransaction.TransactionId,
                        address,
                        length);
                }

                retVal = true;
            }
            catch (OperationCanceledException)
            {
                // A cancelled operation is rethrown as a plain Exception with a resource message,
                // so callers lose the original type. Other exceptions pass through unchanged.
                throw new Exception(ResourceStrings.ReadInputRegistersOperationCancelled);
            }

            return retVal;
        }


        private bool WriteHoldingRegister(UInt16 address, UInt16 value)
        {
            // Writes one register value, wrapped in a one-element array, on the same transaction
            // as the reads, and turns cancellation into a plain Exception as ReadInputRegisters
            // does.
            bool returnValue = false;

            try
            {
                _commsDriver.WriteData(CurrentDevice.DeviceId, CurrentDevice.DeviceAddress, CurrentDevice.Channel, address, new ushort[] { value }, _modbusTransaction);
                returnValue = true;
            }
            catch (OperationCanceledException)
            {
                throw new Exception(ResourceStrings.WriteHoldingRegisterOperationCancelled);
            }
            return returnValue;
        }

        //Error in the communications driver. Close the connection.
        private void CommsDriverErrorReply()
        {
            // The reader is shut down on any driver error, which drops both handlers. A running
            // enumeration is first given the null end marker, so its caller stops waiting; an
            // identify has no way to report the failure.
            _faultLogEntryHandler?.Invoke(null);
            Close();
        }

        //Handles the data received from the pump.
        private void HandleDataReceivedFromPump(IPumpDataParameter rxData)
        {
            // Replies are routed by the current state alone; in Idle or Error no case matches and
            // the reply is dropped, which is how replies after Close are ignored.
            var address = rxData.RawAddress;
            var dataValues = rxData.RawData;
            this.AddToDictionary(address, dataValues);

            switch (_processingState)
            {
                case ProcessingState.ReadIdentity:
                    this.IdentityState(address, dataValues);
                    break;

                case ProcessingState.FaultLogQuery:
                    // The query state needs only the first register, the fault count.
                    this.FaultLogQueryProcessing(address, dataValues[0]);
                    break;

                case ProcessingState.FaultLogProcess:
                    this.FaultLogState(address, dataValues);
                    break;
            }
        }

        //Sets the specified property with the value provided.
        private void SetProperty(object identifier, string propertyName, object data)
        {
            // GetField with just a name finds only public fields, so the target types must expose
            // public fields whose names equal the resource strings used in the maps.
            var fieldInformation = identifier.GetType().GetField(propertyName);
            if (fieldInformation != null)
            {
                // Convert.ChangeType turns the converted value into the field's type and throws
                // when no such conversion exists.
                fieldInformation.SetValue(identifier, Convert.ChangeType(data, fieldInformation.FieldType));
            }
            else
            {
                // A missing field is only logged; the value is dropped and processing continues.
                _logger.Log(LogLevel.Error, ResourceStrings.FaultLogDataReaderSetPropertyFailure);
            }
        }

        #region Dynamic entries.

        //Provides the map for information about known log entries.
        private Dictionary<ushort, LogEntryInformation> LogEntryMap
        {
            // Unlike ParameterInformationMap, this map is never cleared, because its entries hold
            // only field names and converters, and the target entry is passed to SetProperty for
            // each reply.
            get
            {
                return _logEntryMap ?? (_logEntryMap = new Dictionary<ushort, LogEntryInformation>
                {
                    { 0x1E00, new LogEntryInformation(ResourceStrings.LogEntryMapIndex)},
                    { 0x1E01, new LogEntryInformation(ResourceStrings.FaultLogDataReaderRunSeconds, data => data.ToUInt32())},
                    { 0x1E03, new LogEntryInformation(ResourceStrings.FaultLogDataReaderPoweredSeconds, data => data.ToUInt32())},
                    { 0x1E05, new LogEntryInformation(ResourceStrings.LogEntryMapStartStopCount)},
                    { 0x1E06, new LogEntryInformation(ResourceStrings.LogEntryMapSystemStatus01)},
                    { 0x1E07, new LogEntryInformation(ResourceStrings.LogEntryMapSystemStatus02)},
                    { 0x1E08, new LogEntryInformation(ResourceStrings.LogEntryMapWarning)},
                    { 0x1E09, new LogEntryInformation(ResourceStrings.LogEntryMapLatchedFault)},
                    { 0x1E0A, new LogEntryInformation(ResourceStrings.LogEntryMapFault)},
                    { 0x1E0B, new LogEntryInformation(ResourceStrings.ParameterInformationMapFaultTotalCount)},
                    { 0x1E0C, new LogEntryInformation(ResourceStrings.LogEntryMapElapsedSeconds, data => data.ToUInt32())},
                    { 0x1E0E, new LogEntryInformation(ResourceStrings.LogEntryMapDiagnostic)},
                    { 0x1E0F, new LogEntryInformation(ResourceStrings.LogEntryMapReserved01)},
                    { 0x1E10, new LogEntryInformation(ResourceStrings.LogEntryMapSpeedReference)},
                    { 0x1E11, new LogEntryInformation(ResourceStrings.LogEntryMapRotorSpeed)},
                    { 0x1E12, new LogEntryInformation(ResourceStrings.LogEntryMapLinkCurrent)},
                    { 0x1E13, new LogEntryInformation(ResourceStrings.LogEntryMapLinkVoltage)},
                    { 0x1E14, new LogEntryInformation(ResourceStrings.LogEntryMapLinkPower)},
                    { 0x1E15, new LogEntryInformation(ResourceStrings.LogEntryMapMotorTemp)},
                    { 0x1E16, new LogEntryInformation(ResourceStrings.LogEntryMapBodyTemp)},
                    { 0x1E17, new LogEntryInformation(ResourceStrings.LogEntryMapControllerTemp)},
                    { 0x1E18, new LogEntryInformation(ResourceStrings.LogEntryMapVccSupply)},
                    { 0x1E19, new LogEntryInformation(ResourceStrings.LogEntryMapSampledRotorSpeed)},
                    { 0x1E1A, new LogEntryInformation(ResourceStrings.LogEntryMapRotorAngle)},
                    { 0x1E1B, new LogEntryInformation(ResourceStrings.LogEntryMapFlux)},
                    { 0x1E1C, new LogEntryInformation(ResourceStrings.LogEntryMapPhaseACurrent)},
                    { 0x1E1D, new LogEntryInformation(ResourceStrings.LogEntryMapPhaseBCurrent)},
                    { LastLogEntryRegister, new LogEntryInformation(ResourceStrings.LogEntryMapReserved02)}
                });
            }
        }

        /// <summary>
        /// Exposes the PumpIdData made by Open. The identity map reads its members through this
        /// property when the map is built, and the identity handler receives it.
        /// </summary>
        protected PumpIdData Identifier 
		{
			get 
			{
				return _identifier;
			}
		}

        /// <summary>
        /// Selects one fault log entry by writing its index to holding register 0x0054, then queues
        /// the reads from 0x1E00 to 0x1E1E. The write is queued first, so the reads follow it on
        /// the same transaction.
        /// </summary>
        private void RequestFaultLogEntry(ushort entry)
        {
            _currentLogEntry = entry;
            WriteHoldingRegister(0x0054, entry);
            ReadInputRegisters(0x1E00, 1);
            // 0x1E02, 0x1E04 and 0x1E0D are not read on their own, because each is the second
            // register of the two-register read before it.
            ReadInputRegisters(0x1E01, 2);
            ReadInputRegisters(0x1E03, 2);
            ReadInputRegisters(0x1E05, 1);
            ReadInputRegisters(0x1E06, 1);
            ReadInputRegisters(0x1E07, 1);
            ReadInputRegisters(0x1E08, 1);
            ReadInputRegisters(0x1E09, 1);
            ReadInputRegisters(0x1E0A, 1);
            ReadInputRegisters(0x1E0B, 1);
            ReadInputRegisters(0x1E0C, 2);
            ReadInputRegisters(0x1E0E, 1);
            ReadInputRegisters(0x1E0F, 1);
            ReadInputRegisters(0x1E10, 1);
            ReadInputRegisters(0x1E11, 1);
            ReadInputRegisters(0x1E12, 1);
            ReadInputRegisters(0x1E13, 1);
            ReadInputRegisters(0x1E14, 1);
            ReadInputRegisters(0x1E15, 1);
            ReadInputRegisters(0x1E16, 1);
            ReadInputRegisters(0x1E17, 1);
            ReadInputRegisters(0x1E18, 1);
            ReadInputRegisters(0x1E19, 1);
            ReadInputRegisters(0x1E1A, 1);
            ReadInputRegisters(0x1E1B, 1);
            ReadInputRegisters(0x1E1C, 1);
            ReadInputRegisters(0x1E1D, 1);
            // The final read must stay LastLogEntryRegister, because its reply completes the entry
            // and triggers the next request.
            ReadInputRegisters(LastLogEntryRegister, 1);
        }

        /// <summary>
        /// Binds a start register to the object and field that its value is written into.
        /// </summary>
        protected class ParameterInformation
        {
            public object ParameterSet { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Defaults to AsString, so only the numeric entries pass their own converter; the
            /// converters return object, and the numeric ones yield UInt32 or ushort values.
            /// </summary>
            public Func<ushort[], object> StringConverter = data => data.AsString();

            public ParameterInformation(object parameterSet, string name, Func<ushort[], object> stringConverter = null)
            {
                ParameterSet = parameterSet;
                Name = name;
                if (stringConverter != null)
                {
                    StringConverter = stringConverter;
                }
            }
        }

        /// <summary>
        /// Binds a fault log register to the FaultLogEntry field it fills, with no target object,
        /// since the entry object changes for each index.
        /// </summary>
        protected class LogEntryInformation
        {
            public string AttributeName { get; set; }
            /// <summary>
            /// Defaults to the first register as a ushort; only the two-register values at 0x1E01,
            /// 0x1E03 and 0x1E0C pass ToUInt32.
            /// </summary>
            public Func<ushort[], object> StringConverter { get; set; } = data => data[0];

            public LogEntryInformation(string attributeName, Func<ushort[], object> stringConverter = null)
            {
                AttributeName = attributeName;
                if (stringConverter != null)
                {
                    StringConverter = stringConverter;
                }
            }
        }
        #endregion
    }
}
