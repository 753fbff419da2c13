using System;
using System.Threading.Tasks;

namespace PumpUpdater
{
    /// <summary>
    /// Mapper for Modbus driver port and Pump register model
    /// </summary>
    internal class NextDriverDevice : PumpUpdater2.IUpdateDevice
    {
        private readonly ModbusDeviceInterfaces.ResponseHandler.IModbusResponseHandler responseHandler;
        private readonly ModbusDeviceInterfaces.IModbusDriverWrapper driver;

        /// <summary>
        /// The FCF1 map changed the address of a lot of registers ..
        /// </summary>
        public ushort ServiceCommandRegister => 0x420; // Pump holding register 1056
        public ushort StatusRegister => 0x060; // Input register 96
        public ushort ConfigCommandRegister => 0x051; // Input register 81

        /// <summary>
        /// Drawing number
        /// </summary>
        public ushort ControlSoftwareDrawingNumRegister => 0x030; // Input register 48
        public ushort BootloaderDrawingNumberRegister => 0x1950; // Input register 6480

        /// <summary>
        /// Read input, # 99
        /// </summary>
        public ushort LatchedFaultRegister => 0x0063;
        public ushort ServiceKeyHighRegister => 0x05E;
        public ushort ServiceKeyLowRegister => 0x05F; // Input 95
        public ushort SlaveAddressRegister => 0x090; // Holding 144

        private byte slaveAddress = 1;
        private int defaultBaudrate;
        private Action<ushort, ushort> InputRegisterHandler;
        private Action FileRecordHandler;
        private Action<ushort> ErrorHandler;
        private Action<ushort> NoReplyHandler;

        /// <summary>
        /// Initialize with driver.
        /// </summary>
        /// <param name="driver">The port driver</param>
        /// <param name="responseHandler"></param>
        /// <param name="address"></param>
        public NextDriverDevice(ModbusDeviceInterfaces.IModbusDriverWrapper driver, ModbusDeviceInterfaces.ResponseHandler.IModbusResponseHandler responseHandler, byte address)
        {
            // Subscribes to the response handler's events here, so every response raised for this
            // driver is routed to whichever pending task was set up last.
            this.driver = driver;
            this.responseHandler = responseHandler;
            this.slaveAddress = address;
            InitSession();
        }

        /// <summary>
        /// Set ServiceCmd.ClearSystemCommandRegister
        /// </summary>
        /// <returns></returns>
        public Task ClearSystemCommandRegister()
        {
            // A one-element array defaults to zero, so this writes the single value 0 to the
            // register.
            ushort[] values = new ushort[1]; // All zero!
            return WriteHoldingRegisters(ConfigCommandRegister, values);
        }

        /// <summary>
        /// Sets command 3 on the register <see cref="ConfigCommandRegister"/>
        /// </summary>
        /// <returns></returns>
        public Task PumpGeneralReset()
        {
            ushort[] values = new ushort[] { 3 };
            return WriteHoldingRegisters(ConfigCommandRegister, values);
        }

        /// <summary>
        /// Read register <see cref="LatchedFaultRegister"/>
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ReadHasLatchedFault()
        {
            ushort val = await this.ReadInputRegisters(LatchedFaultRegister, 1);
            // Returns true when bit 0x1000 is clear. For example, 0x1000 gives false and 0x0000
            // gives true.
            return ((0x1000 & val) != 0x1000);
        }

        /// <summary>
        /// Status, is <see cref="DeviceStatus.IsRunMode"/> etc
        /// Read status for this pump <see cref="NextDriverDevice"/> via
        /// <see cref="StatusRegister"/>
        /// </summary>
        /// <returns></returns>
        public async Task<PumpUpdater2.DeviceStatus> ReadStatus()
        {
            // The status word is handed whole to DeviceStatus, which does the bit decoding.
            ushort val = await this.ReadInputRegisters(StatusRegister, 1);
            return new PumpUpdater2.DeviceStatus(val);
        }

        /// <summary>
        /// Set command 9 on ServiceCmd register.
        /// </summary>
        /// <returns></returns>
        public Task SetCommandNine()
        {
            return SetCommand(9);
        }

        /// <summary>
        /// Write a command to the ServiceCmd register.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private async Task SetCommand(ushort command)
        {
            ushort[] values;

            // Write a RESET value
            values = new ushort[] { 0 };
            await WriteHoldingRegisters(ServiceCommandRegister, values);

            values = new ushort[] { command };
            await WriteHoldingRegisters(ServiceCommandRegister, values);
        }

        /// <summary>
        /// Sets register <see cref="ServiceCommandRegister"/> to "Reset".
        /// </summary>
        /// <returns></returns>
        public Task SetCommandReset()
        {
            return SetCommand(1);
        }

        /// <summary>
        /// Set command 6 <see cref="ServiceCommandRegister"/>.
        /// </summary>
        /// <returns></returns>
        public Task SetCommandSix()
        {
            return SetCommand(6);
        }

        /// <summary>
        /// Write Pump registers <see cref="ServiceKeyHighRegister"/> (0x05E)
        /// and <see cref="ServiceKeyLowRegister"/> (0x05F) with service magic numbers
        /// 0x4801, 0x2956 respectively. 
        /// </summary>
        /// <returns></returns>
        public Task SetServiceMode()
        {
            // One multi-register write starting at the high key register, so 0x4801 goes to 0x05E
            // and 0x2956 goes to 0x05F. Only the reply for 0x05E completes the task.
            return WriteHoldingRegisters(ServiceKeyHighRegister, new ushort[] { 0x4801, 0x2956 });
        }

        /// <summary>
        /// When bootloader responds, change parameters com port
        /// </summary>
        /// <returns></returns>
        public Task SwitchToBootloaderComParameters()
        {
            // The current baud rate is saved before the switch. If this runs twice without a
            // restore, the saved value becomes 38400 and the application rate is lost.
            defaultBaudrate = this.driver.CommsBaudRate;
            this.driver.CommsBaudRate = 38400;
            this.driver.TimeoutMs = 6000;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Switches back to the default com parameters
        /// </summary>
        /// <returns></returns>
        public Task RestoreDefaultComParameters()
        {
            this.driver.CommsBaudRate = defaultBaudrate;
            // The timeout is reset to a fixed 2000 ms, not to the value it had before the switch.
            this.driver.TimeoutMs = 2000;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Lookup for file and write one record.
        /// </summary>
        /// <param name="fileIndex">The file identifier, index 0 is first file</param>
        /// <param name="record">The record to write to file identified by <paramref name="fileIndex"/></param>
        /// <returns></returns>
        public Task WriteFileRecord(int fileIndex, PumpUpdater2.FileRecord record)
        {
            // The int file index is narrowed to ushort, so any index above 65535 wraps.
            return WriteFileRecord((ushort)fileIndex, record.RecordNumber, record.Data);
        }

        /// <summary>
        /// Initialize port.
        /// </summary>
        private void InitSession()
        {
            // Reads and writes of holding registers both report through GotInputRegisters. That
            // lets a write completion resolve the same kind of task a read does.
            responseHandler.GotInputRegisters += this.GotInputRegisters;
            responseHandler.GotInputRegister += this.GotInputRegister;
            responseHandler.GotHoldingRegisters += this.GotInputRegisters;
            responseHandler.WroteHoldingRegisters += this.GotInputRegisters;
            responseHandler.GotHoldingRegister += this.GotInputRegister; // For software upgrade
            responseHandler.NoReply += this.HandleNoReply;
            responseHandler.ErrorReply += this.HandleErrorReply;
            responseHandler.WroteFileRecord += this.GotFileRecords;
        }

        /// <summary>
        /// Clear task state, since record successfully wrote to device.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotFileRecords(object sender, ModbusDeviceInterfaces.EventArgs.FileRecordEventArgs e)
        {
            FileRecordHandler?.Invoke();
        }

        /// <summary>
        /// Propagate back to QuickUpgrader
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleErrorReply(object sender, ModbusDeviceInterfaces.EventArgs.ErrorReplyEventArgs e)
        {
            this.ErrorHandler?.Invoke(e.RequestAddress);
        }

        /// <summary>
        /// Propagate back to QuickUpgrader
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleNoReply(object sender, ModbusDeviceInterfaces.EventArgs.NoReplyEventArgs e)
        {
            this.NoReplyHandler?.Invoke(e.RequestAddress);
        }

        /// <summary>
        /// Propagate back to QuickUpgrader
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotInputRegister(object sender, ModbusDeviceInterfaces.EventArgs.ReadWriteEventArgs e)
        {
            InputRegisterHandler?.Invoke(e.RegisterAddress, e.RegisterValue);
        }

        /// <summary>
        /// Propagate back to QuickUpgrader, valid for GotInput and GotHolding.
        /// Only the first record.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GotInputRegisters(object sender, ModbusDeviceInterfaces.EventArgs.ReadWriteMultiEventArgs e)
        {
            // Only the first value is passed on. Multi-register replies therefore complete a task
            // with element 0, which for the service key write is the high register.
            InputRegisterHandler?.Invoke(e.RegisterAddress, e.RegisterValues[0]);
        }

        private Task WriteHoldingRegisters(ushort register, params ushort[] values)
        {
            // The pending handler is installed before the request is sent, so a reply that arrives
            // quickly still finds a handler.
            var completionSource = InputRegisterTask(register);
            driver.WriteRegisters(slaveAddress, register, values);
            return completionSource.Task;
        }

        private Task<ushort> ReadInputRegisters(ushort register, ushort length)
        {
            var completionSource = InputRegisterTask(register);
            driver.ReadRegisters(slaveAddress, register, length);
            return completionSource.Task;
        }

        private Task WriteFileRecord(ushort fileNumber, ushort recordNumber, byte[] newData)
        {
            // A file record reply carries no register, so any file record completion, error or
            // no-reply resolves the pending record task.
            var completionSource = FileRecordTask();
            driver.WriteFileRecord(slaveAddress, fileNumber, recordNumber, newData);
            return completionSource.Task;
        }

        /// <summary>
        /// Set the task in the register context.
        /// </summary>
        /// <param name="register">The register whose response completes the task</param>
        /// <returns></returns>
        private TaskCompletionSource<ushort> InputRegisterTask(ushort register)
        {
            // Only one request can be pending at a time. Setting up a new task replaces the
            // handlers, and an earlier unresolved task is then never completed.
            var completionSource = new TaskCompletionSource<ushort>();

            FileRecordHandler = null;
            this.InputRegisterHandler = (ushort reg, ushort v) => {
                                            // Replies for other registers are ignored, so a stale
                                            // reply cannot complete this task. A second matching
                                            // reply would make SetResult throw.
                                            if (reg == register)
                                            {
                                                completionSource.SetResult(v);
                                            }
                                        };
            // Error and no-reply are handled the same way; both fail the task with NoResponse.
            this.NoReplyHandler = this.ErrorHandler = (ushort reg) => {
                                                          if (reg == register)
                                                          {
                                                              completionSource
                                                                 .SetException(
                                                                  new PumpUpdater2.UpdaterExpection(
                                                                      PumpUpdater2.ErrorReason
                                                                         .NoResponse));
                                                          }
                                                      };
            return completionSource;
        }

        private TaskCompletionSource<ushort> FileRecordTask() {
            var completionSource = new TaskCompletionSource<ushort>();

            // The register handler is cleared so that register replies cannot complete a file
            // record task.
            this.InputRegisterHandler = null;
            FileRecordHandler = () => {
                                    // Success!! Hurra
                                    completionSource.SetResult(0);
                                };
            this.NoReplyHandler = this.ErrorHandler = (ushort reg) => {
                                                          completionSource
                                                             .SetException(
                                                                 new PumpUpdater2.UpdaterExpection(
                                                                     PumpUpdater2.ErrorReason
                                                                        .NoResponse));
                                                      };
            return completionSource;
        }
    }
}
