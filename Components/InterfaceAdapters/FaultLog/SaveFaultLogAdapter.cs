/*
 * Saves fault log text to a file the user picks in a save dialog. The starting folder and the
 * suggested file name come from the file path locator, and the name also includes the pump serial
 * number.
 */
namespace InterfaceAdapters.FaultLog
{
    using Microsoft.Win32;
    using System.IO;

    public class SaveFaultLogAdapter : ISaveFaultLogAdapter
    {
        public IFaultLogDisplay Display { get; set; }

        public CoreComponents.UseCaseInteractors.ISaveFaultLogInteractor SaveRequestHandler { get; set; }

        /// <summary>
        /// property for the file path
        /// </summary>
        public IFilePathLocator FilePathLocator
        {
            get;
            set;
        }

        public SaveFaultLogAdapter(
            IFilePathLocator filePathLocator = null,
            CoreComponents.UseCaseInteractors.ISaveFaultLogInteractor saveRequestHandler = null)
        {
            SaveRequestHandler = saveRequestHandler;
            FilePathLocator = filePathLocator;
        }

        /// <summary>
        /// FilePathLocator must be set first, since the constructor lets it default to null. The
        /// suggested name is the default name, a hyphen and the serial number. ShowDialog returns a
        /// nullable bool, so cancelling or closing writes nothing, and WriteAllText overwrites any
        /// existing file.
        /// </summary>
        public void Save(string text, string pumpSerialNumber)
        {
            SaveFileDialog sfd = new SaveFileDialog
            {
                InitialDirectory = FilePathLocator.GetDefaultFilePath(FileDataType.FAULT_LOG_HISTORY),
                RestoreDirectory = true,
                FileName = FilePathLocator.GetDefaultFileName(FileDataType.FAULT_LOG_HISTORY) + "-" + pumpSerialNumber,
                Filter = "txt files(*.txt)|*.txt|All files (*.*)|*.*",
                DefaultExt = "txt"
            };

            if (sfd.ShowDialog() == true)
            {
                File.WriteAllText(sfd.FileName, text);
            }
        }
    }
}
