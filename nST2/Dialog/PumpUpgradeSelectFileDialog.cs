/*
 * Shows a modal open-file dialog with the given filter and starting folder, and returns the
 * selected path, or null if the user cancels.
 */
using Microsoft.Win32;

namespace nST2.Dialog
{
    public class PumpUpgradeSelectFileDialog
    {
        public string SelectFile(string fileFormatsFilter, string defaultFilePath)
        {
            string selectedFilepath = null;

            OpenFileDialog openSoftwareFileDialog = new OpenFileDialog
            {
                Filter = fileFormatsFilter,
                InitialDirectory = defaultFilePath,
            };

            if (openSoftwareFileDialog.ShowDialog() == true)
            {
                selectedFilepath = openSoftwareFileDialog.FileName;
            }

            return (selectedFilepath);
        }
    }
}
