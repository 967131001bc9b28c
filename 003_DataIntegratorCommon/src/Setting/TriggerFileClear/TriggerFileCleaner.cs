/*
 * Applies a schedule's trigger-file clear policy to each file path collected in a batch, either
 * deleting the file or moving it into a destination folder. Clear checks the batch and the policy,
 * then passes each path to ClearOneFile. ClearOneFile skips files that no longer exist and logs
 * the message of any exception instead of throwing, so one failing file does not stop the rest of
 * the batch. When a moved file would collide with an existing one, GetUniqueDestinationPath gives
 * it a timestamped name.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Utils;
using System;
using System.IO;

namespace DataIntegratorCommon.Setting.TriggerFileClear
{
    public class TriggerFileCleaner
    {
        public static void Clear(TriggerFileClearBatch batch, ScheduleSetting schedule)
        {
            if (batch == null)
                return;

            // A missing or disabled policy clears nothing, even when a batch is passed in.
            if (schedule.TriggerFileClearPolicy == null || !schedule.TriggerFileClearPolicy.IsEnabled)
                return;

            foreach (string filePath in batch.FilePaths)
            {
                ClearOneFile(filePath, schedule.TriggerFileClearPolicy);
            }
        }

        private static void ClearOneFile(string filePath, TriggerFileClearSetting setting)
        {
            // Files that were removed after they were queued are skipped without logging.
            if (!File.Exists(filePath))
                return;

            try
            {
                // Any ClearAction other than Delete or Move leaves the file in place.
                if (setting.ClearAction == CommonEnums.FileOperationType.Delete)
                {
                    File.Delete(filePath);
                    return;
                }

                if (setting.ClearAction == CommonEnums.FileOperationType.Move)
                {
                    // The time is read once, so the date subfolder and any collision suffix come
                    // from the same moment.
                    DateTime dNow = DateTime.Now;
                    string destFolder = setting.DestinationFolder;

                    if (setting.CreateSubfolderByDate)
                    {
                        destFolder = OperationLogs.GetOperatioLogPathDay(
                            setting.DestinationFolder,
                            dNow,
                            CommonEnums.GardetraFileStorageType.FileSystem);
                    }

                    // This creates the folder, including a new date subfolder, before the move,
                    // and does nothing if the folder already exists.
                    Directory.CreateDirectory(destFolder);

                    string fileName = Path.GetFileName(filePath);
                    string destFilePath = Path.Combine(destFolder, fileName);

                    if (File.Exists(destFilePath))
                    {
                        destFilePath = GetUniqueDestinationPath(destFolder, fileName, dNow);
                    }

                    File.Move(filePath, destFilePath);
                }
            }
            catch (Exception ex)
            {
                DataIntegratorUtils.log.Error(ex.Message);
            }
        }

        private static string GetUniqueDestinationPath(string destFolder, string fileName, DateTime dNow)
        {
            string fileNameNoExt = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);

            // The timestamp has millisecond precision, so report.csv becomes report_<17
            // digits>.csv.
            string timestamp = dNow.ToString("yyyyMMddHHmmssfff");

            string destFilePath = Path.Combine(destFolder, $"{fileNameNoExt}_{timestamp}{ext}");

            int counter = 1;

            // If the timestamped name is also taken, _1, _2 and so on are appended until a free
            // name is found.
            while (File.Exists(destFilePath))
            {
                destFilePath = Path.Combine(destFolder, $"{fileNameNoExt}_{timestamp}_{counter}{ext}");
                counter++;
            }

            return destFilePath;
        }
    }
}
