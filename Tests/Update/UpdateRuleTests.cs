using System.Collections.Generic;
using System.IO;
using System.Linq;
using PumpUpdater;
using PumpUpdater.DownloadFiles;
using PumpUpdaterInterfaces;
using Tests.Database;
using Xunit;

namespace Tests.Update
{
    public class UpdateRuleTests
    {
        /// <summary>
        /// Pumps made from the stand-in's data by replacing texts in it.
        /// </summary>
        private static readonly Dictionary<string, (string, string)[]> PumpData = new Dictionary<string, (string, string)[]>
        {
            // UpdateBench.PumpData throws when a text to replace is missing, so any edit to
            // pump.json must keep these quoted texts.
            ["running the newest firmware and parameter set"] = new[] { ("\"B39649500 C\"", "\"B39649500 D\""), ("\"D39649300 A\"", "\"D39649300 B\"") },
            ["on a control board that no stored firmware lists"] = new[] { ("\"B39649070 B\"", "\"B39649071 B\"") },
            // Its application register shows the bootloader's drawing.
            ["left in its bootloader by an interrupted flash"] = new[] { ("\"address\": 48, \"text\": \"B39649500 C\"", "\"address\": 48, \"text\": \"B39649090 A\"") },
        };

        /// <summary>
        /// firmwareLeft stays null except in the bootloader case, which also checks what
        /// UpgradeFiles holds after the search.
        /// </summary>
        [DatabaseTheory]
        [InlineData("running the newest firmware and parameter set",
            new[] { "firmware up to date True", "parameter set up to date True" }, new[] { "firmware up to date False", "parameter set up to date False" })]
        [InlineData("on a control board that no stored firmware lists",
            new[] { "no compatible firmware", "no proposed firmware" }, new[] { "firmware up to date True" })]
        [InlineData("left in its bootloader by an interrupted flash",
            new[] { "pump runs its bootloader", "proposed firmware B39649500 D" }, new[] { "firmware up to date True" }, "B39649500 D")]
        public void WhatTheSearchReports_FollowsThePumpsIdentity(string pump, string[] reported, string[] notReported, string firmwareLeft = null)
        {
            using var bench = new UpdateBench(UpdateBench.PumpData(PumpData[pump]));

            bench.Searched();

            // Joined once so that a failure message shows every recorded line; Contains below
            // matches whole lines, not prefixes.
            var events = string.Join(", ", bench.Events);
            Assert.All(reported, line => Assert.True(bench.Events.Contains(line), $"{pump}: {events}"));
            Assert.All(notReported, line => Assert.False(bench.Events.Contains(line), $"{pump}: {events}"));
            // The firmware the search leaves for the update is the one it proposed.
            if (firmwareLeft != null) Assert.Equal(firmwareLeft, bench.UpgradeFiles.CurrentReleaseFirmware?.FirmwareNumber);
        }

        [DatabaseFact]
        public void AFileThatFailsItsChecksum_IsRefusedBeforeAnythingReachesThePump_AndTheNextUpdateIsReportedOnce()
        {
            using var bench = new UpdateBench();
            var folder = SyncServer.StoredFiles();
            var bin = File.ReadAllBytes(Path.Combine(folder, "B39649500D.bin"));
            // XOR with 0xFF flips every bit of byte 10, so the bin file can no longer match its
            // checksum.
            bin[10] ^= 0xFF;
            File.WriteAllBytes(Path.Combine(folder, "B39649500D.bin"), bin);
            var parameterSet = Path.Combine(folder, "D39649300B.txt");
            File.WriteAllText(parameterSet, File.ReadAllText(parameterSet).Replace("0x044C", "0x044D"));

            // The edited files are named by path here, so these two attempts load the changed
            // bytes from disk.
            bench.Gateway.UpdateFirmware(bench.Gateway.LoadSoftwareFile(Path.Combine(folder, "B39649500D.hdr")));
            // As the program does for a set chosen by hand, the set is named by its file.
            Assert.False(bench.Gateway.UpdateParameterSet(bench.Gateway.LoadParameterFile(parameterSet).FileDataID));

            // Exactly two lines: both refusals report FileCorrupt, and neither attempt announced a
            // begin.
            Assert.Equal(new[] { $"error {ErrorReason.FileCorrupt}", $"error {ErrorReason.FileCorrupt}" }, bench.Events);
            Assert.False(Jobs.Until.True(() => bench.Line.PumpOutput.Count > 1, 500), string.Join(", ", bench.Line.PumpOutput));

            // The same set named by its database ID passes the checks and starts sending records.
            bench.Gateway.UpdateParameterSet(bench.ParameterSet("D39649300 B").ID);
            Assert.True(bench.Saw("progress"), string.Join(", ", bench.Events));
            // One begin line in total, because the refused attempts announced none; "0 7" is the
            // file and count as the handler formats them.
            Assert.Equal(new[] { "begin 0 7" }, bench.Lines("begin"));
        }

        [DatabaseFact]
        public void AfterAFlash_ThePumpCanBeSearchedAgain()
        {
            using var bench = new UpdateBench();
            bench.Gateway.UpdateFirmware(bench.Firmware("B39649500 D").ID);
            Assert.True(bench.Saw("complete"), string.Join(", ", bench.Events));

            bench.Searched();

            Assert.True(bench.Lines("pump ").Any(), string.Join(", ", bench.Events));
        }

        [DatabaseFact]
        public void TheRecordCountsAnnounced_CountAShortLastRecord_AsTheRecordsSent()
        {
            using var bench = new UpdateBench();
            var dispatcher = new PumpMessageDispatcher();
            dispatcher.Open(bench.Driver);
            var downloader = new UpgradeFileDownloader(dispatcher);
            // 700 and 300 bytes give 6 and 3 records, each file ending on a short record, as the
            // counts asserted below show.
            downloader.Setup(new byte[700], new byte[300]);

            // As the flash does: the count goes up after each record sent, and a null record ends the file.
            while (downloader.DownloadBinFileRecord(1, 1) != null) downloader.RecordsProcessedCount++;
            // The processed count is shared by both files, so it is reset before the dat file,
            // whose records are then numbered from 0 ("2/0").
            downloader.RecordsProcessedCount = 0;
            while (downloader.DownloadDatFileRecord(1, 2) != null) downloader.RecordsProcessedCount++;

            Assert.True(Jobs.Until.True(() => bench.FileRecordsWritten().Length == 9), string.Join(", ", bench.FileRecordsWritten()));
            Assert.Equal(new[] { "1/0", "1/1", "1/2", "1/3", "1/4", "1/5", "2/0", "2/1", "2/2" }, bench.FileRecordsWritten());
            Assert.Equal((6L, 3L), (downloader.BinFileRecordCount, downloader.DatFileRecordCount));

            // Set up again for a bin file alone, it has no dat file left from before.
            downloader.Setup(new byte[300], null);
            // With a null dat file only the bin file counts, so nothing from the earlier 300-byte
            // dat file remains.
            Assert.Equal((false, 1), (downloader.IsDatFileAvailable, downloader.DownloadFilesCount));
        }
    }
}
