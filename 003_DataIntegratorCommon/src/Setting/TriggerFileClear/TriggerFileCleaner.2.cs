/*
 * Deletes or moves every file listed in a trigger-file batch, but only when the schedule has a
 * clear policy that is enabled. Clear walks the batch's paths and hands each one to ClearOneFile.
 * ClearOneFile either deletes the file or moves it into the destination folder, optionally inside
 * a per-day subfolder. When the target name is already taken, it asks GetUniqueDestinationPath for
 * a timestamped name. Errors are caught per file, so one failure does not stop the remaining
 * paths.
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
            if (batch == null ||
                schedule.TriggerFileClearPolicy == null ||
                !schedule.TriggerFileClearPolicy.IsEnabled)
            {
                return;
            }

            foreach (string filePath in batch.FilePaths)
            {
                ClearOneFile(filePath, schedule.TriggerFileClearPolicy);
            }
        }

        private static void ClearOneFile(string filePath,TriggerFileClearSetting setting)
        {
            // A path that no longer exists is skipped silently rather than counted as an error.
            if (!File.Exists(filePath))
            {
                return;
            }

            try
            {
                // A ClearAction other than Delete or Move leaves the file untouched.
                if (setting.ClearAction == CommonEnums.FileOperationType.Delete)
                {
                    File.Delete(filePath);
                    return;
                }

                if (setting.ClearAction == CommonEnums.FileOperationType.Move)
                {
                    // The same timestamp feeds both the date subfolder and the collision suffix,
                    // so the two stay consistent.
                    DateTime dNow = DateTime.Now;
                    string destFolder = setting.DestinationFolder;

                    if (setting.CreateSubfolderByDate)
                    {
                        destFolder = OperationLogs.GetOperatioLogPathDay(
                            destFolder,
                            dNow,
                            CommonEnums.GardetraFileStorageType.FileSystem
                        );
                    }

                    // This call does nothing if the folder already exists, and it also creates
                    // missing parent folders.
                    Directory.CreateDirectory(destFolder);

                    string fileName = Path.GetFileName(filePath);
                    string destPath = Path.Combine(destFolder, fileName);

                    // File.Move throws when the target exists, so a clashing name is replaced
                    // instead of being overwritten.
                    if (File.Exists(destPath))
                    {
                        destPath = GetUniqueDestinationPath(destFolder, fileName, dNow);
                    }

                    File.Move(filePath, destPath);
                }
            }
            catch (System.Exception ex)
            {
                // Only the message is logged, and the file stays where it was.
                DataIntegratorUtils.log.Error(ex.Message);
            }
           
        }  

        private static string GetUniqueDestinationPath(string destFolder,string fileName,DateTime dNow)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);

            // The stamp has millisecond precision, for example report.csv becomes
            // report_<stamp>.csv, and if that is taken too, report_<stamp>_1.csv,
            // report_<stamp>_2.csv and so on.
            string stamp = dNow.ToString("yyyyMMddHHmmssfff");
            string destPath = Path.Combine(destFolder, $"{name}_{stamp}{ext}");

            int sequence = 1;

            while (File.Exists(destPath))
            {
                destPath = Path.Combine(destFolder, $"{name}_{stamp}_{sequence}{ext}");
                sequence++;
            }

            return destPath;
        }
    }    
}
