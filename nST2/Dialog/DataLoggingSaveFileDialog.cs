/*
 * Shows a modal save dialog preset with the given filter, default extension, file name and folder,
 * and returns the chosen path, or null on cancel.
 */
using Microsoft.Win32;

namespace nST2.Dialog
{
    public class DataLoggingSaveFileDialog
    {
        public string SelectedFilePath(string fileFormatsFilter, string defaultFileExtension, string defaultFileName, string defaultFilePath)
        {
            string selectedFilepath = null;

            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Filter = fileFormatsFilter,
                DefaultExt = defaultFileExtension,
                FileName = defaultFileName,
                InitialDirectory = defaultFilePath,
            };

            // ShowDialog returns a nullable bool, so only an explicit true counts as a choice.
            if (saveFileDialog.ShowDialog() == true)
            {
                selectedFilepath = saveFileDialog.FileName;
            }

            return (selectedFilepath);
        }
    }
}
