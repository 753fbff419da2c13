using SystemLogger;
using System;
using System.IO;
using DeviceDataModel.Resources;

namespace DeviceDataModel
{
    /// <summary>
    /// Keeps the UTC time of the last server sync in a text file inside a hidden directory under
    /// the working directory.
    /// </summary>
    public class DataSyncSettings : IDataSyncSettings
    {
        #region Fields

        private ISystemLogWrapper _logger;
        private string _filePath = string.Empty;

        #endregion
        public DataSyncSettings(ISystemLogWrapper logger)
        {
            _logger = logger;
            // Sets _filePath; if this fails, _filePath ends up as the directory alone or empty.
            CreateDirectory();
        }

        /// <summary>
        /// Get the number of days since last data synchronization with the server
        /// </summary>
        /// <returns></returns>
        public string GetLastSyncDays(out string syncBackgroundColor)
        {
            double days = 0;
            string daysText = ResourceStrings.TimeOfLastSyncText + ResourceStrings.SyncNever;
            // The log file can be corrupted anytime, so redundancy added for the foll. read code
            try
            {
                // Check if log file exists, and then read the last sync time
                if (File.Exists(_filePath))
                {
                    // Written as UtcNow.ToString and parsed with the current culture, so a culture
                    // change between write and read can make the parse fail and count as never
                    // synced.
                    DateTime lastSyncTime = Convert.ToDateTime(File.ReadAllText(_filePath));

                    // Compute the days
                    days = (DateTime.UtcNow - lastSyncTime).TotalDays;
                    // Under 1 day reads as within 24 hours, 1 to 2 days as about a day ago, and
                    // from 2 days the raw fractional day count is formatted.
                    daysText = string.Format(
                        ResourceStrings.TimeOfLastSyncText + ResourceStrings.StringFormattingText,
                        (days < 1) ? ResourceStrings.SyncIn24Hrs :
                        ((days < 2) ? ResourceStrings.SyncAbout1DayAgo :
                        string.Format(ResourceStrings.SyncDaysAgo, days)));
                }
            }
            catch (Exception e)
            {
                days = 0;
                daysText = ResourceStrings.TimeOfLastSyncText + ResourceStrings.SyncNever;
                _logger.Warn(ResourceStrings.SyncFileReadError + e);
            }
            // Never-synced, failed reads and 30 days or more all show orange; only 0 to 30 days
            // shows green.
            if (days > 0 && days < 30)
            {
                syncBackgroundColor = ResourceStrings.LightGreenColor;
            }
            else if (days >= 30)
            {
                syncBackgroundColor = ResourceStrings.OrangeColor;
            }
            else
            {
                syncBackgroundColor = ResourceStrings.OrangeColor;
            }
            return daysText;
        }

        /// <summary>
        /// Save the current time to local file as the time of last sync
        /// </summary>
        public void UpdateLastSyncLog()
        {
            try
            {
                // Recreates the hidden directory if the file is missing, which also resets
                // _filePath.
                if (!File.Exists(_filePath))
                {
                    CreateDirectory();
                }
                File.WriteAllText(_filePath, DateTime.UtcNow.ToString());
            }
            catch (Exception e)
            {
                _logger.Warn(ResourceStrings.ErrorUpdatingLogFile + e);
            }
        }

        /// <summary>
        /// Create a hidden directory to store the timestamp file
        /// </summary>
        private void CreateDirectory()
        {
            try
            {
                _filePath = Environment.CurrentDirectory + ResourceStrings.Directory;
                Directory.CreateDirectory(_filePath);
                DirectoryInfo dInfo = new DirectoryInfo(_filePath);
                // Replaces every other attribute on the directory with Hidden.
                dInfo.Attributes = FileAttributes.Hidden;
                // The file name is appended only after the directory steps succeed.
                _filePath += ResourceStrings.FileName;
            }
            catch (Exception e)
            {
                _logger.Warn(ResourceStrings.DirectoryCreationError + e);   
            }
        }
    }
}
