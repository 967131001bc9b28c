/*
 * Lists, downloads, uploads, renames and deletes blobs in one Azure Blob Storage container. Every
 * operation gets a fresh BlobContainerClient from GetContainerClient, which builds it from the
 * setting's connection string, obtained with the key passed at construction, and the container
 * name. Blob listing is flat, so the file-info list keeps only the blobs directly under a
 * normalized prefix, using NormalizePrefix and GetRelativePath. Download and upload join the
 * setting's folder name to the given name, while rename and delete use blob names as given. A
 * rename is a server-side copy followed by deletion of the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Azure;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    public class AzureBlobStorageUtils
    {
        private readonly AzureBlobStorageSetting _azureBlobStorageSetting;
        /// <summary>
        /// Passed to GetConnectionString each time a container client is built.
        /// </summary>
        private string _systemEncryptionKey;

        public AzureBlobStorageUtils(AzureBlobStorageSetting azureBlobStorageSetting, string SystemEncryptionKey)
        {
            _azureBlobStorageSetting = azureBlobStorageSetting;
            _systemEncryptionKey = SystemEncryptionKey;
        }

        /// <summary>
        /// GetFolderFileListWithDatetime
        /// </summary>
        /// <returns></returns>
        public GardetraFileInfo[] GetFileInfoList()
        {
            // The setting's folder name goes through GetCloudStorageFolderName and is then
            // normalized by GetFolderFileListWithDatetime.
            return GetFolderFileListWithDatetime(DataIntegratorUtils.GetCloudStorageFolderName(_azureBlobStorageSetting.FolderName));
        }

        /// <summary>
        /// Checks folder exists.
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool DirectoryExists(string dir)
        {
            // GetFolderFileList lists flat, so blobs at any depth under dir are counted.
            var files = new List<string>(GetFolderFileList(dir));
            return (files.Count >= 0);
        }

        /// <summary>
        /// エーブルブロブからファイルをローカルへダウンロードします。
        /// </summary>
        /// <param name="remoteFile"></param>
        /// <param name="localPath"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            try
            {
                // The setting's folder name is joined with remoteFile to form the blob name.
                var fullpath = DataIntegratorUtils.GetCloudStorageFileFullName(_azureBlobStorageSetting.FolderName, remoteFile);

                var blobContainerClient = GetContainerClient();
                BlobClient blobClient = blobContainerClient.GetBlobClient(fullpath);
                // This existence check is a separate request. When the blob is missing, the method
                // returns 0 without touching localPath.
                if (!blobClient.Exists())
                {
                    return 0;
                }

                blobClient.DownloadTo(localPath);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Upload local file to Azure blob.
        /// </summary>
        /// <param name="localPath"></param>
        /// <param name="remotePath"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public bool UploadFile(string localPath, string remotePath, ref string errMsg)
        {
            try
            {
                var fullpath = DataIntegratorUtils.GetCloudStorageFileFullName(_azureBlobStorageSetting.FolderName, remotePath);

                var blobContainerClient = GetContainerClient();
                BlobClient blobClient = blobContainerClient.GetBlobClient(fullpath);
                // Passing true lets an existing blob of the same name be replaced.
                blobClient.Upload(localPath, true);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// ブロブのリネーム＝copy後origin file removeする。StartCopyFromUriを呼出しcopy完了後Originを消す
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        public void Rename_bak(string oldPath, string newPath)
        {
            // Takes blob names as given. The target is not checked, so an existing target is
            // overwritten by the copy.
            var blobContainerClient = GetContainerClient();
            BlobClient originBlobClient = blobContainerClient.GetBlobClient(oldPath);
            BlobClient targetBlobClient = blobContainerClient.GetBlobClient(newPath);

            if (!originBlobClient.Exists())
            {
                throw new Exception(string.Format("\"{0}\" not found.", oldPath));
            }

            // Starts a server-side copy from the source blob's URI, then polls its status every
            // 500 ms until the operation reports completion.
            CopyFromUriOperation copyBlob = targetBlobClient.StartCopyFromUri(originBlobClient.Uri);

            while (!copyBlob.HasCompleted)
            {
                Thread.Sleep(500);
                copyBlob.UpdateStatus();
            }

            BlobProperties props = targetBlobClient.GetProperties();

            if (props.CopyStatus != CopyStatus.Success)
            {
                throw new Exception(string.Format("Azure Blob copy failed. Status:{0}", props.CopyStatus));
            }

            // Runs only after the copy status is Success, so the source survives a failed or
            // aborted copy.
            originBlobClient.DeleteIfExists();
        }

        /// <summary>
        /// The source must exist and the target must not, or a plain Exception is thrown. The copy
        /// then waits for completion and its final status is checked before the source is deleted.
        /// Only RequestFailedException is wrapped with the status and error code, so the
        /// copy-status exception and errors from the Exists calls pass through as they are.
        /// </summary>
        public void Rename(string oldPath, string newPath)
        {
            var blobContainerClient = GetContainerClient();
            BlobClient originBlobClient = blobContainerClient.GetBlobClient(oldPath);
            BlobClient targetBlobClient = blobContainerClient.GetBlobClient(newPath);

            if (!originBlobClient.Exists())
            {
                throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
            }

            if (targetBlobClient.Exists())
            {
                throw new Exception("Target file already exists: " + newPath);
            }

            try
            {
                CopyFromUriOperation copyOperation = targetBlobClient.StartCopyFromUri(originBlobClient.Uri);
                copyOperation.WaitForCompletion();

                BlobProperties props = targetBlobClient.GetProperties();

                // A copy can end as Pending, Aborted or Failed. Only Success goes on to delete the
                // source, so the data is never left without a copy.
                if (props.CopyStatus != CopyStatus.Success)
                {
                    throw new Exception(
                        string.Format("Azure Blob copy failed. Status={0}", props.CopyStatus));
                }

                // Delete, unlike DeleteIfExists, fails if the source vanished after the copy, and
                // that failure is wrapped below.
                originBlobClient.Delete();
            }
            catch (RequestFailedException ex)
            {
                throw new Exception(
                    string.Format(
                        "Azure Blob rename failed. Status={0}, ErrorCode={1}, Message={2}",
                        ex.Status, ex.ErrorCode, ex.Message),
                    ex);
            }
        }

        /// <summary>
        /// ブロブのファイル削除
        /// </summary>
        /// <param name="remotePath"></param>
        public void DeleteFile(string remotePath)
        {
            // The blob name is used as given, without the folder name. DeleteIfExists raises no
            // error when the blob is already gone.
            var blobContainerClient = GetContainerClient();
            BlobClient blobClient = blobContainerClient.GetBlobClient(remotePath);
            blobClient.DeleteIfExists();
        }

        /// <summary>
        /// ブロブのファイルを一覧する
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private string[] GetFolderFileList(string folderName)
        {
            var keyList = new List<string>();
            var blobContainerClient = GetContainerClient();
            // GetBlobs returns every blob whose name starts with the prefix, across all pages and
            // at any depth. The result holds only their names.
            var blobItems = blobContainerClient.GetBlobs(prefix: folderName);
            foreach (BlobItem blobItem in blobItems)
            {
                keyList.Add(blobItem.Name);
            }

            return keyList.ToArray();
        }

        private GardetraFileInfo[] GetFolderFileListWithDatetime_bak(string folderName)
        {
            var keyList = new List<GardetraFileInfo>();
            var blobContainerClient = GetContainerClient();
            var blobItems = blobContainerClient.GetBlobs(prefix: folderName);
            foreach (BlobItem blobItem in blobItems)
            {
                // The timestamp is converted to local time, and DateTime.Now stands in when the
                // listing gives none.
                var dateTime = blobItem.Properties.LastModified != null ? blobItem.Properties.LastModified.Value.LocalDateTime : DateTime.Now;
                keyList.Add(new GardetraFileInfo(blobItem.Name, dateTime));
            }

            return keyList.ToArray();
        }

        private GardetraFileInfo[] GetFolderFileListWithDatetime(string folderName)
        {
            var keyList = new List<GardetraFileInfo>();
            var blobContainerClient = GetContainerClient();
            
            // Normalizing first ensures the prefix ends in "/", so GetRelativePath strips the
            // whole folder part. For example, "in" becomes "in/", and "in/a.csv" becomes "a.csv".
            folderName = NormalizePrefix(folderName);

            // Directory Pathのみ抽出する
            foreach (BlobItem blobItem in blobContainerClient.GetBlobs(prefix: folderName))
            {
                var relativePath = GetRelativePath(blobItem.Name, folderName);

                // Keeps only direct children. For example, with prefix "in/", "in/a.csv" has
                // relative path "a.csv" and is kept, while "in/sub/b.csv" has "sub/b.csv" and is
                // skipped. The full blob name is what is stored.
                if (!relativePath.Contains("/"))
                {
                    var dateTime = blobItem.Properties.LastModified != null
                        ? blobItem.Properties.LastModified.Value.LocalDateTime
                        : DateTime.Now;

                    keyList.Add(new GardetraFileInfo(blobItem.Name, dateTime));
                }
            }

            return keyList.ToArray();
        }

        /// <summary>
        /// Turns a folder name into a blob prefix with no leading "/" and one trailing "/". For
        /// example, " /in " trims to "/in", loses the slash to become "in", and returns "in/". The
        /// blank check runs before Trim, so "/ " trims to "/", becomes empty, skips the
        /// length-guarded append, and returns "".
        /// </summary>
        private string NormalizePrefix(string folderName)
        {
            // ルートの場合 → prefix = ""
            if (string.IsNullOrWhiteSpace(folderName) || folderName == "/")
            {
                return string.Empty;
            }

            folderName = folderName.Trim();

            if (folderName.StartsWith("/"))
            {
                folderName = folderName.Substring(1);
            }

            if (!folderName.EndsWith("/") && folderName.Length > 0)
            {
                folderName += "/";
            }

            return folderName;
        }

        /// <summary>
        /// Removes the prefix from the blob name when the name starts with it, and otherwise
        /// returns the name unchanged. An empty prefix also returns the name unchanged, which is
        /// the root case.
        /// </summary>
        private string GetRelativePath(string blobName, string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                return blobName;
            }

            if (blobName.StartsWith(prefix))
            {
                return blobName.Substring(prefix.Length);
            }

            return blobName;
        }

        /// <summary>
        /// Checks that both the connection string and the container name are non-empty, throwing a
        /// plain Exception naming whichever is missing. GetConnectionString is called once for the
        /// check and again for the constructor.
        /// </summary>
        public BlobContainerClient GetContainerClient()
        {
            if (string.IsNullOrEmpty(_azureBlobStorageSetting.GetConnectionString(_systemEncryptionKey)))
            {
                throw new Exception("Azure Blob Storage connection string is not set.");
            }

            if (string.IsNullOrEmpty(_azureBlobStorageSetting.ContainerName))
            {
                throw new Exception("Azure Blob Storage container name is not set.");
            }

            return new BlobContainerClient(_azureBlobStorageSetting.GetConnectionString(_systemEncryptionKey), _azureBlobStorageSetting.ContainerName);
        }
    }
}
