/*
 * Wraps SSH.NET's SftpClient to list, test, download, upload, rename and delete files on one
 * server configured in an SshSetting. The constructor only stores the settings and the key used to
 * decrypt the password or passphrase. Every public method builds its own client through
 * SftpConnection, connects, performs one operation and disconnects, so nothing stays connected
 * between calls. Listing, download and upload work relative to SSH_FOLDER, while rename and delete
 * take paths as given. Failures surface differently per method: return codes, a bool with errMsg,
 * or thrown exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Renci.SshNet;
using Renci.SshNet.Sftp;

namespace DataIntegratorCommon.Utils
{
    public class SftpUtils
    {
        /// <summary>
        /// Builds a client without connecting it. Password authentication is used when
        /// SSH_keyFilePath is empty, otherwise key-file authentication with the decrypted
        /// passphrase. A port of zero or below falls back to 22, and a 30-second keep-alive is set.
        /// </summary>
        SftpClient SftpConnection()
        {
            PrivateKeyFile privateKeyFile;
            AuthenticationMethod authenticationMethod;
            // 認証方法の選択
            if (string.IsNullOrEmpty(_SshSettingValue.SSH_keyFilePath))
            {
                //  パスワード認証
                authenticationMethod = new PasswordAuthenticationMethod(_SshSettingValue.SSH_UserId , _SshSettingValue.GetSSHUserPassword(_systemEncryptionKey));
            }
            else
            {
                //  公開鍵認証
                privateKeyFile = new PrivateKeyFile(_SshSettingValue.SSH_keyFilePath , _SshSettingValue.GetSSHKeyPassPhrase(_systemEncryptionKey));
                authenticationMethod = new PrivateKeyAuthenticationMethod(_SshSettingValue.SSH_UserId, privateKeyFile);
            }

            var  connectionInfo = new ConnectionInfo(_SshSettingValue.SSH_HOST, _SshSettingValue.SSH_PORT > 0 ? _SshSettingValue.SSH_PORT : 22, _SshSettingValue.SSH_UserId , authenticationMethod);
            var client = new SftpClient(connectionInfo);
            client.KeepAliveInterval = TimeSpan.FromSeconds(30);

            return client;
        }
        private string _systemEncryptionKey;
        private Setting.SshSetting _SshSettingValue;
        public SftpUtils(Setting.SshSetting sshSetting, string SystemEncryptionKey)
        {
            _SshSettingValue = sshSetting;
            _systemEncryptionKey = SystemEncryptionKey;
        }

        /// <summary>
        /// ファイルの一覧を返す
        /// </summary>
        /// <returns></returns>
        public string[] GetFileList()
        {
            // Connection failures are not caught here and reach the caller.
            using (var sftp = SftpConnection())
            {
                sftp.Connect();
                //指定のディレクトリ配下
                List<string> files = new List<string>();
                // Reads only the top level of SSH_FOLDER. Directory entries are skipped and file
                // names are returned without their path.
                ListDirectory(sftp, _SshSettingValue.SSH_FOLDER, ref files);

                sftp.Disconnect();
                return files.ToArray();
            }
        }
        /// <summary>
        /// ファイルの一覧を返す
        /// </summary>
        /// <returns></returns>
        public Setting.GardetraFileInfo[] GetFileInfoList()
        {
            using  (var sftp = SftpConnection())
            {
                sftp.Connect();
                //指定のディレクトリ配下
                List<Setting.GardetraFileInfo> files = new List<Setting.GardetraFileInfo>();
                // Same listing as GetFileList, with each file's LastWriteTime kept.
                ListDirectoryWithDatetime(sftp, _SshSettingValue.SSH_FOLDER, ref files);

                sftp.Disconnect();
                return files.ToArray();
            }
        }
        /// <summary>
        /// ディレクトリの存在を確認する
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool DirectoryExists(string dir)
        {
            bool returnValue = false;
            using (var sftp = SftpConnection())
            {
                sftp.Connect();
                try
                {
                    // Existence is tested by changing into the directory on this throwaway
                    // session. Only a path-not-found error maps to false; other errors, such as a
                    // failed Connect above, propagate.
                    sftp.ChangeDirectory(dir);
                    returnValue = true;
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException)
                {
                }
                sftp.Disconnect();
            }

            return returnValue;
        }


        /// <summary>
        /// ファイルダウンロード
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="remoteFile"></param>
        /// <returns>
        /// 1以上：成功
        /// 0：ファイルなし
        /// -1：エラー
        /// </returns>
        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            // Results are 1 after a download, 0 when the remote file is missing, and -1 with
            // errMsg set when anything throws, connection errors included.
            int returnValue = 0;
            using (var sftp = SftpConnection())
            {
                try
                {
                    sftp.Connect();
                    // Relative remoteFile names resolve inside SSH_FOLDER.
                    sftp.ChangeDirectory(_SshSettingValue.SSH_FOLDER);
                    if (sftp.Exists(remoteFile))
                    {
                        // The local file is created or overwritten only after the remote file is
                        // found, so a 0 result leaves localPath untouched.
                        using (var fileStream = File.Create(localPath))
                        {
                            sftp.DownloadFile(remoteFile, fileStream);
                        }
                        returnValue = 1;
                    }
                    else
                    {
                        returnValue = 0;
                    }

                }
                catch (Exception excp)
                {
                    errMsg = excp.Message;
                    returnValue = -1;
                }
                sftp.Disconnect();
            }

            return returnValue;
        }

        /// <summary>
        /// ファイルのアップロード
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="remotePath"></param>
        /// <returns>成功：true、失敗：false</returns>
        public bool UploadFile(string localPath, string remotePath , ref string errMsg)
        {
            bool returnValue = false;
            using (var sftp = SftpConnection())
            {
                // Connect sits outside the try, so a connection failure throws instead of
                // returning false with errMsg.
                sftp.Connect();
                try
                {
                    sftp.ChangeDirectory(_SshSettingValue.SSH_FOLDER);
                    using (var fileStream = File.OpenRead(localPath))
                    {
                        // The true argument lets an existing remote file be overwritten. A
                        // relative remotePath lands inside SSH_FOLDER.
                        sftp.UploadFile(fileStream, remotePath, true);
                    }
                    returnValue = true;
                }
                catch(Exception excp)
                {
                    errMsg = excp.Message;
                }
                sftp.Disconnect();
            }

            return returnValue;
        }

        /// <summary> 
        /// ファイル名変更
        /// </summary>        
        /// <param name="oldPath">変更前のフルパス</param>        
        /// <param name="newPath">変更後のフルパス</param>        
        public void Rename_bak(string oldPath, string newPath)
        {
            // Errors are held so the disconnect runs first. They are then rethrown as a plain
            // Exception carrying only the message.
            string _errorMessage = string.Empty;
            using (var sftp = SftpConnection())
            {
                sftp.Connect();
                try
                {
                    sftp.RenameFile(oldPath, newPath);
                }
                catch (Exception ex)
                {
                    _errorMessage = ex.Message;
                }
                finally
                {
                    sftp.Disconnect();

                }
            }
            if (!string.IsNullOrEmpty(_errorMessage))
                throw new Exception(_errorMessage);
        }

        /// <summary>
        /// ファイル名変更
        /// </summary>
        /// <param name="oldPath">変更前のフルパス</param>
        /// <param name="newPath">変更後のフルパス</param>
        public void Rename(string oldPath, string newPath)
        {
            using (var sftp = SftpConnection())
            {
                sftp.Connect();
                // Every failure here, including the checks below, is rethrown with the prefix
                // "SFTP rename failed." and the original as inner exception. No ChangeDirectory is
                // done, so relative paths resolve from the session's starting directory.
                try
                {
                    // 変更前チェック
                    if (!sftp.Exists(oldPath))
                    {
                        throw new Exception(string.Format(Properties.Resources.MsgFileNotExists, oldPath));
                    }

                    // 列先ディレクトリがなければ作成
                    int lastSlashIndex = newPath.LastIndexOf('/');
                    // Only a slash after the first character gives a parent to create: "in/a.txt"
                    // creates "in", while "/a.txt" and "a.txt" need none.
                    if (lastSlashIndex > 0)
                    {
                        string targetDir = newPath.Substring(0, lastSlashIndex);
                        EnsureDirectoryExists(sftp, targetDir);
                    }

                    // 同名ファイルが残らないように、変更前に移動先の存在を確認して失敗させます。
                    if (sftp.Exists(newPath))
                    {
                        throw new Exception("Target file already exists: " + newPath);
                    }

                    sftp.RenameFile(oldPath, newPath);
                }
                catch (Exception ex)
                {
                    throw new Exception("SFTP rename failed. " + ex.Message, ex);
                }
                finally
                {
                    sftp.Disconnect();
                }
            }
        }

        /// <summary>
        /// Creates each missing level of a directory path in turn. For "\data\in/sub/", backslashes
        /// become slashes, giving "/data/in/sub/", and the leading slash is remembered. The trimmed
        /// "data/in/sub" is split, and "/data", "/data/in" and "/data/in/sub" are each checked and
        /// created if absent.
        /// </summary>
        private static void EnsureDirectoryExists(SftpClient sftp, string directory)
        {
            if (string.IsNullOrWhiteSpace(directory))
            {
                return;
            }

            directory = directory.Replace("\\", "/");
            string rootPrefix = directory.StartsWith("/") ? "/" : "";
            directory = directory.Trim('/');

            if (string.IsNullOrWhiteSpace(directory))
            {
                return;
            }

            string[] directories = directory.Split(new[] { '/' });
            string currentPath = "";

            foreach (var subDirectory in directories)
            {
                // Empty segments from doubled slashes, as in "a//b", are skipped.
                if (string.IsNullOrWhiteSpace(subDirectory))
                {
                    continue;
                }

                if (currentPath.Length == 0)
                {
                    currentPath = rootPrefix + subDirectory;
                }
                else
                {
                    currentPath = currentPath + "/" + subDirectory;
                }

                if (!sftp.Exists(currentPath))
                {
                    sftp.CreateDirectory(currentPath);
                }
            }
        }

        /// <summary>
        /// サーバーのファイルを削除
        /// </summary>        
        /// <param name="remotePath">removePath</param>        
        public void DeleteFile(string remotePath)
        {
            string _errorMessage = string.Empty;
            using (var sftp = SftpConnection())
            {
                sftp.Connect();
                try
                {
                    sftp.DeleteFile(remotePath);
                }
                catch (Renci.SshNet.Common.SftpPathNotFoundException)
                {
                    // A missing file is reported with the MsgFileNotExists resource text and other
                    // errors with their own message. Both are thrown as a plain Exception after
                    // disconnecting.
                    _errorMessage = string.Format(Properties.Resources.MsgFileNotExists, remotePath);
                }
                catch (Exception ex)
                {
                    _errorMessage = ex.Message;
                }
                finally
                {
                    sftp.Disconnect();

                }
            }
            if (!string.IsNullOrEmpty(_errorMessage))
                throw new Exception(_errorMessage);
        }

        /// <summary>
        /// サーバーのファイル一覧
        /// </summary>
        /// <param name="sftp">SftpClient接続情報</param>
        /// <param name="dirName">DirName</param>
        void ListDirectory(SftpClient client, string dirName, ref List<string> files)
        {
            var items = client.ListDirectory(dirName);
            foreach (var item in items)
            {
                // 空じゃなく、ディレクトリでもない場合は表示
                if (!item.IsDirectory)
                {
                    // Writes each file's full path to the console but collects only its name.
                    Console.WriteLine(item.FullName);
                    files.Add(item.Name);
                }
            }
        }
        /// <summary>
        /// サーバーのファイル一覧（タイムスタンプ付き）
        /// </summary>
        /// <param name="sftp">SftpClient接続情報</param>
        /// <param name="dirName">DirName</param>
        void ListDirectoryWithDatetime(SftpClient client, string dirName, ref System.Collections.Generic.List<Setting.GardetraFileInfo> files)
        {
            var items = client.ListDirectory(dirName);
            foreach (var item in items)
            {
                // 空じゃなく、ディレクトリでもない場合は表示
                if (!item.IsDirectory)
                {
                    Console.WriteLine(item.FullName);
                    // Pairs each file name with the LastWriteTime the server reports.
                    files.Add(new Setting.GardetraFileInfo(item.Name, item.LastWriteTime));
                }
            }
        }
    }
}
