using System;
using System.IO;
using System.Linq;
using FeuuData;
using Xunit;

namespace Tests.Database
{
    /// <summary>
    /// Firmware and parameter sets chosen by hand: the test writes the files the sync server
    /// stand-in holds (a header with its images, a parameter set) into a folder of its own.
    /// </summary>
    public class LoaderTests
    {
        private readonly string _folder = SyncServer.StoredFiles();
        private readonly FeuuDatabase _database = new FeuuDatabase();
        private readonly LoadUpdateItemController _controller;

        public LoaderTests()
        {
            _controller = new LoadUpdateItemController(new FirmwareLoader(_database.Firmware, _database.Files, _database.FileTypes),
                new ParameterSetLoader(_database.ParameterSets, _database.Files, _database.FileTypes));
        }

        private string FileNamed(string name) => Path.Combine(_folder, name);

        [DatabaseFact]
        public void AFirmwareHeaderAndItsImagesAreReadCheckedAndStored()
        {
            var firmware = _controller.LoadSoftwareFile(FileNamed("B39649500D.hdr"));

            Assert.Equal("B39649500 D", firmware.FirmwareNumber);
            Assert.True(_controller.ValidateFirmwareChecksums(FileNamed("B39649500D.hdr"), firmware, out var message), message);
            Assert.Equal(File.ReadAllBytes(FileNamed("B39649500D.bin")), _database.Files.GetFileByID(firmware.BinFileLink).Data);
            Assert.Equal(File.ReadAllBytes(FileNamed("B39649500D.dat")), _database.Files.GetFileByID(firmware.DatFileLink).Data);
            Assert.Equal(File.ReadAllBytes(FileNamed("B39649500D.hdr")), _database.Files.GetFileByID(firmware.HeaderFileLink).Data);
        }

        [DatabaseFact]
        public void AHeaderWithAWrongCrcIsRefused()
        {
            var header = FileNamed("B39649500D.hdr");
            File.WriteAllText(header, File.ReadAllText(header).Replace("// FILE CRC: 0x5332", "// FILE CRC: 0x5333"));

            var firmware = _controller.LoadSoftwareFile(header);

            Assert.False(_controller.ValidateFirmwareChecksums(header, firmware, out var message));
            Assert.Equal("Header File CRC is invalid!", message);
        }

        [DatabaseFact]
        public void AParameterSetIsReadAndStored()
        {
            var parameterSet = _controller.LoadParameterSetFile(FileNamed("D39649300B.txt"));

            // The header's number (drawing and issue) is the set's name, as the update code parses it.
            Assert.Equal(("D39649300 B", "D39649300"), (parameterSet.ParameterSetName, parameterSet.ParameterSetNumber));
            Assert.Equal(File.ReadAllBytes(FileNamed("D39649300B.txt")), _database.Files.GetFileByID(parameterSet.FileDataID).Data);
            Assert.Contains(_database.FileTypes.GetFileTypes(), type => type.Type == "Parameter Set");
        }
    }
}
