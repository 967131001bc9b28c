/*
 * Watches one mapped file for changes and passes the file to OnFileChanged after a short debounce,
 * but only if WaitUntilFileReady reports it ready within three seconds. Deletions go straight to
 * OnFileDeleted. Each call replaces the previous watcher, so only one file is watched at a time.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace DataIntegratorStudio.Setting
{
    public partial class FrmMapping : Form
    {
        /// <summary>
        /// IncrementalFilter's value 3 is Filter (1) combined with Incremental (2).
        /// </summary>
        public enum TableFromVisibleMode
        {
            /// <summary>
            /// Shows only Filter control
            /// </summary>
            Filter = 1,

            /// <summary>
            /// Shows only Incremental control
            /// </summary>
            Incremental = 2,

            /// <summary>
            /// Shows both Filter and Incremental controls
            /// </summary>
            IncrementalFilter = 3
        }

        private void StartFileWatcher(string fileFullPath, TableMappingSetting tempTableMapping)
        {
            try
            {
                // Text that is not a whole number keeps the previous interval. A value below 1
                // makes the Windows Forms timer throw, and the catch below handles it.
                if (int.TryParse(txtModifiedFileMonitoring.Text.Trim(), out var timerMS))
                {
                    timerModifiedFile.Interval = timerMS;
                }
                // Disposing the old watcher stops events for a file that is no longer mapped.
                if (fileWatcherSource != null)
                {
                    fileWatcherSource.Dispose();
                    fileWatcherSource = null;
                }

                var directory = Path.GetDirectoryName(fileFullPath);
                var filterFile = Path.GetFileName(fileFullPath);

                // The filter is the exact file name, so other files in the folder raise no events.
                fileWatcherSource = new FileSystemWatcher(directory, filterFile);

                // Ultimate monitoring configuration
                fileWatcherSource.NotifyFilter =
                    NotifyFilters.LastWrite |
                    NotifyFilters.DirectoryName |
                    NotifyFilters.FileName |
                    NotifyFilters.Size ;

                // Advanced debouncing mechanism
                var lockObj = new object();
                // Captured by the local function, so every event shares it; the lock keeps only
                // the latest timer alive.
                System.Threading.Timer debounceTimer = null;

                void ScheduleAction(string watchedFilePath, TableMappingSetting watchedTableMapping)
                {
                    lock (lockObj)
                    {
                        debounceTimer?.Dispose();
                        // Each event restarts a 300 ms one-shot timer, so three writes 100 ms
                        // apart give one callback, which runs on a thread-pool thread.
                        debounceTimer = new System.Threading.Timer(_ =>
                        {
                            // Double check for file readiness
                            if (WaitUntilFileReady(watchedFilePath, TimeSpan.FromSeconds(3)))
                            {
                                OnFileChanged(watchedFilePath, watchedTableMapping);
                            }
                        }, null, 300, Timeout.Infinite);
                    }
                }

                fileWatcherSource.Changed += (s, e) => ScheduleAction(fileFullPath, tempTableMapping);
                fileWatcherSource.Created += (s, e) => ScheduleAction(fileFullPath, tempTableMapping);

                // Deletion skips the debounce and calls the handler at once.
                fileWatcherSource.Deleted += (s, e) => OnFileDeleted(fileFullPath, tempTableMapping);

                // Set only after all handlers are attached, so no early event is missed.
                fileWatcherSource.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Error starting the watcher: {ex.Message}");
            }
        }
    }
}
