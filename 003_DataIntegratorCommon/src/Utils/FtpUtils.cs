/*
 * Wraps FluentFTP to list, check, download, upload, move and delete files on the server described
 * by an FtpSetting. Every public method builds its own client through FtpConnection, connects it
 * and disposes it before returning, so no connection is kept between calls. DownloadFile and
 * UploadFile resolve names against FTP_FOLDER with CombineUri, while Rename, Rename_bak and
 * DeleteFile use the paths exactly as passed. A missing source file raises an exception built from
 * Resources.MsgFileNotExists, except in DownloadFile, which reports the outcome through its return
 * code.
 */
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Properties;
using FluentFTP;
using System;
using System.Collections.Generic;

namespace DataIntegratorCommon.Utils
{
    public class FtpUtils
    {
        private string _systemEncryptionKey;
        private FtpSetting _ftpSettingValue;

        public FtpUtils(FtpSetting ftpSetting, string SystemEncryptionKey)
        {
            _ftpSettingValue = ftpSetting;
            _systemEncryptionKey = SystemEncryptionKey;
        }

        private FluentFTP.FtpClient FtpConnection()
        {
            // The stored password is turned into the usable one by passing the system encryption
            // key to GetFTPUserPassword.
            return new FluentFTP.FtpClient(_ftpSettingValue.FTP_HOST, _ftpSettingValue.FTP_UserId, _ftpSettingValue.GetFTPUserPassword(_systemEncryptionKey), _ftpSettingValue.FTP_PORT);
        }

        public GardetraFileInfo[] GetFileInfoList()
        {
            List<GardetraFileInfo> fil = new List<GardetraFileInfo>();
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();
                // Names are returned relative to the configured folder, so files in subfolders of
                // a recursive listing keep their subfolder part.
                string folder = _ftpSettingValue.FTP_FOLDER ?? string.Empty;
                // root is the absolute folder without a trailing slash: working directory
                // "/home/u" with FTP_FOLDER "in/data" gives "/home/u/in/data"; FTP_FOLDER "/in/"
                // gives "/in"; an empty folder with working directory "/" gives "".
                string root = folder.StartsWith("/") ? folder.TrimEnd('/') : (ftpclinet.GetWorkingDirectory().TrimEnd('/') + "/" + folder).TrimEnd('/');
                foreach (var item in ftpclinet.GetListing(_ftpSettingValue.FTP_FOLDER, FtpListOption.Recursive))
                {
                    // The recursive listing also returns directories, and only files are kept.
                    if (item.Type == FtpObjectType.File)
                    {
                        // For root "/home/u/in/data", the entry "/home/u/in/data/sub/a.csv"
                        // becomes "sub/a.csv"; an entry not under root falls back to its bare file
                        // name.
                        string name = item.FullName.StartsWith(root + "/") ? item.FullName.Substring(root.Length + 1) : item.Name;
                        GardetraFileInfo fi = new GardetraFileInfo(name, item.Created);
                        fil.Add(fi);
                    }
                }
            }

            return fil.ToArray();
        }

        public bool DirectoryExists(string dir)
        {
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();
                return ftpclinet.DirectoryExists(dir);
            }
        }

        /// <summary>
        /// Returns 1 when downloaded, 0 when the remote file does not exist, and -1 on a
        /// non-success status or any exception; errMsg is set only for an exception.
        /// </summary>
        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            try
            {
                using (FluentFTP.FtpClient ftpclinet = FtpConnection())
                {
                    ftpclinet.AutoConnect();
                    string ftpRemoteFile = DataIntegratorUtils.CombineUri(_ftpSettingValue.FTP_FOLDER, remoteFile);
                    if (!ftpclinet.FileExists(ftpRemoteFile))
                    {
                        return 0;
                    }

                    // An existing local file at localPath is overwritten.
                    if (ftpclinet.DownloadFile(localPath, ftpRemoteFile, FtpLocalExists.Overwrite) == FtpStatus.Success)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
        }

        /// <summary>
        /// Returns false on a non-success status, but connection or transfer exceptions propagate
        /// to the caller; missing remote folders are created.
        /// </summary>
        public bool UploadFile(string localPath, string remotePath)
        {
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();

                //file overwrittern
                if (ftpclinet.UploadFile(localPath, DataIntegratorUtils.CombineUri(_ftpSettingValue.FTP_FOLDER, remotePath), FtpRemoteExists.Overwrite, createRemoteDir: true) == FtpStatus.Success)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Moves without creating the target folder or checking whether the target already exists.
        /// </summary>
        public void Rename_bak(string oldPath, string newPath)
        {
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();
                if (ftpclinet.FileExists(oldPath))
                {
                    ftpclinet.Rename(oldPath, newPath);
                }
                else
                {
                    throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
                }
            }
        }

        public void Rename(string oldPath, string newPath)
        {
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();

                // 元ファイルが存在しない場合
                if (!ftpclinet.FileExists(oldPath))
                {
                    throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
                }

                // 出力先フォルダがなければ作る
                int idx = newPath.LastIndexOf('/');
                // idx > 0 skips names with no slash (-1) and names like "/a.csv" whose only slash
                // comes first (0); "out/2024/a.csv" creates "out/2024" with its parents.
                if (idx > 0)
                {
                    string dir = newPath.Substring(0, idx);
                    ftpclinet.CreateDirectory(dir, true); // 親フォルダごと作る
                }

                // 出力先が既にある場合
                if (ftpclinet.FileExists(newPath))
                {
                    throw new Exception("Target file already exists: " + newPath);
                }

                try
                {
                    // NoCheck is used because the target was already checked for existence just
                    // above.
                    ftpclinet.MoveFile(oldPath, newPath, FtpRemoteExists.NoCheck);
                }
                catch (FluentFTP.Exceptions.FtpCommandException ex)
                {
                    // Keeps the server's completion code in the message and the original exception
                    // as the inner one.
                    throw new Exception("FTP rename failed. Code=" + ex.CompletionCode + ", Message=" + ex.Message, ex);
                }
            }
        }
        public void DeleteFile(string remotePath)
        {
            using (FluentFTP.FtpClient ftpclinet = FtpConnection())
            {
                ftpclinet.AutoConnect();
                if (ftpclinet.FileExists(remotePath))
                {
                    ftpclinet.DeleteFile(remotePath);
                }
                else
                {
                    throw new Exception(string.Format(Resources.MsgFileNotExists, remotePath));
                }
            }
        }
    }
}
