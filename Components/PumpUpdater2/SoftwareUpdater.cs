/*
 * Flashes new firmware onto a pump device from two update files, a bin file and a dat file, which
 * an injected reader parses into records. Update runs three stages in order: it puts the device
 * into bootloader flash mode, writes the bin records as file 1 and the dat records as file 2, then
 * restores communication, resets the device and waits for it to leave flash mode. The injected
 * sleep paces each stage. The shared progress object gets the total record count as Max. If any
 * stage fails, the status is set to Failed, default communication parameters are restored if
 * possible, and the original exception is rethrown.
 */
namespace PumpUpdater2
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class SoftwareUpdater
    {
        private readonly IUpdateFileReader fileReader;
        private readonly ISleep sleep;

        public SoftwareUpdater(IUpdateFileReader fileReader, ISleep sleep)
        {
            this.fileReader = fileReader;
            this.sleep = sleep;
        }

        /// <summary>
        /// Wires the concrete reader and sleep; the other constructor accepts any implementations.
        /// </summary>
        public SoftwareUpdater()
            : this(new UpdateFileReader(), new Sleep())
        {
        }

        public async Task Update(IUpdateDevice device, byte[] binFile, byte[] datFile, IProgress progress)
        {
            // Both files are parsed before any device command, so a read failure throws outside
            // the try and never reaches HandleFailure.
            var bin = await fileReader.Read(binFile);
            var dat = await fileReader.Read(datFile);

            // Example: 300 bin records and 50 dat records give Max 350, and Current reaches 350
            // after the last dat record is written.
            progress.Max = bin.Count + dat.Count;

            try
            {
                await this.InitUpdate(device, progress);

                await this.DownloadBinFile(device, bin, progress);
                await this.DownloadDatFile(device, dat, progress);
                
                await this.CompleteUpdate(device, progress);
            }
            catch (Exception)
            {
                await this.HandleFailure(device, progress);
                // A bare throw rethrows the original exception after cleanup and keeps its stack
                // trace.
                throw;
            }
        }

        private async Task InitUpdate(IUpdateDevice device, IProgress progress)
        {
            progress.Status = Status.Init;
            progress.Current = 0;

            await device.SetServiceMode();

            await device.SetCommandReset();
            await sleep.ForMs(6000);

            await device.SwitchToBootloaderComParameters();

            await this.WaitForStatus(device, s => s.IsFlashMode());
            
            await device.SetCommandNine();
            await sleep.ForMs(6000);
        }

        /// <summary>
        /// Polls at most ten times, sleeping one second before each read, then throws
        /// UpdaterExpection with StatusChange.
        /// </summary>
        private async Task WaitForStatus(IUpdateDevice device, Predicate<DeviceStatus> statusPredicate)
        {
            for (int i = 0; i < 10; i++)
            {
                await sleep.ForMs(1000);

                var status = await device.ReadStatus();

                if (statusPredicate(status))
                {
                    return;
                }
            }

            throw new UpdaterExpection(ErrorReason.StatusChange);
        }

        private async Task DownloadBinFile(IUpdateDevice device, List<FileRecord> bin, IProgress progress)
        {
            progress.Status = Status.DownloadBin;
            await this.DownloadFile(device, bin, 1, progress);
        }

        /// <summary>
        /// The file index tells the device which file a record belongs to. A 20 ms pause comes
        /// before every write, and an empty list writes nothing and leaves Current unchanged.
        /// </summary>
        private async Task DownloadFile(IUpdateDevice device, List<FileRecord> bin, int fileIndex, IProgress progress)
        {
            foreach (var record in bin)
            {
                await sleep.ForMs(20);

                await device.WriteFileRecord(fileIndex, record);

                progress.Current++;
            }
        }

        private async Task DownloadDatFile(IUpdateDevice device, List<FileRecord> dat, IProgress progress)
        {
            progress.Status = Status.DownloadDat;
            await this.DownloadFile(device, dat, 2, progress);
        }

        private async Task CompleteUpdate(IUpdateDevice device, IProgress progress)
        {
            await device.RestoreDefaultComParameters();
         
            await device.SetCommandSix();
            await device.ClearSystemCommandRegister();

            await device.PumpGeneralReset();
          
            await sleep.ForMs(6000);

            // Waits for the device to report that it has left flash mode after the general reset.
            await this.WaitForStatus(device, s => !s.IsFlashMode());

            await this.CheckForLatchedFault(device);

            progress.Status = Status.Complete;
            // Sets Current to Max so progress shows full once the update completes.
            progress.Current = progress.Max;
        }

        /// <summary>
        /// Uses the same ten one-second polls as WaitForStatus: it returns once ReadHasLatchedFault
        /// is true and otherwise throws StatusChange.
        /// </summary>
        private async Task CheckForLatchedFault(IUpdateDevice device)
        {
            for (int i = 0; i < 10; i++)
            {
                await sleep.ForMs(1000);

                if (await device.ReadHasLatchedFault())
                {
                    return;
                }
            }

            throw new UpdaterExpection(ErrorReason.StatusChange);
        }

        /// <summary>
        /// Errors here are swallowed, so the caller receives the exception from Update rather than
        /// a cleanup failure.
        /// </summary>
        private async Task HandleFailure(IUpdateDevice device, IProgress progress)
        {
            try
            {
                progress.Status = Status.Failed;
                await device.RestoreDefaultComParameters();
            }
            catch (Exception)
            {
            }
        }
    }
}
