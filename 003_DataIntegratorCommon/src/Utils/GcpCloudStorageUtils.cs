/*
 * Gives access to a Google Cloud Storage bucket through one StorageClient, created in the
 * constructor from a credential file and reused by every call on the instance. Listing, download
 * and upload resolve names against FolderName through DataIntegratorUtils. DirectoryExists,
 * Rename, Rename_bak and DeleteFile take object names exactly as passed. The bucket has no rename,
 * so both rename methods copy the object and then delete the original. DownloadFile and UploadFile
 * report failure through return values and errMsg, and the other methods let exceptions propagate.
 */
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Storage.v1.Data;
using Google.Cloud.Storage.V1;
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace DataIntegratorCommon.Utils
{
    public class GcpCloudStorageUtils
    {
        private readonly GcpCloudStorageSetting _gcpCloudStorageSetting;
        private readonly StorageClient _storageClient;

        public GcpCloudStorageUtils(GcpCloudStorageSetting gcpCloudStorageSetting)
        {
            _gcpCloudStorageSetting = gcpCloudStorageSetting;

            // Checking first gives a FileNotFoundException that names the path before any
            // credential loading is tried.
            if (!File.Exists(_gcpCloudStorageSetting.ConfigFileFullPath))
            {
                throw new FileNotFoundException("GCP config file not found: " + _gcpCloudStorageSetting.ConfigFileFullPath);
            }

            var credential = GoogleCredential.FromFile(_gcpCloudStorageSetting.ConfigFileFullPath);
            _storageClient = StorageClient.Create(credential);
        }

        public GardetraFileInfo[] GetFileInfoList()
        {
            string remoteFolder = DataIntegratorUtils.GetCloudStorageFolderName(_gcpCloudStorageSetting.FolderName);
            return GetFolderFileListWithDatetime(remoteFolder);
        }

        public bool DirectoryExists(string dir)
        {
            var objects = _storageClient.ListObjects(_gcpCloudStorageSetting.BucketName, dir);
            // This is a prefix match: dir "in" is also true for "inbox/a.csv", and objects at any
            // depth below dir count.
            return objects.Any();
        }

        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            try
            {
                string objectName = DataIntegratorUtils.GetCloudStorageFileFullName(_gcpCloudStorageSetting.FolderName, remoteFile);

                // The local file is created, or emptied if it exists, before the object is
                // fetched.
                using (var fileStream = File.Create(localPath))
                {
                    _storageClient.DownloadObject(_gcpCloudStorageSetting.BucketName, objectName, fileStream);
                }

                return 1;
            }
            catch (Google.GoogleApiException ex) when (ex.Error.Code == 404)
            {
                return 0; // Fully equivalent to OCI "file not found"
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return -1;
            }
        }

        public bool UploadFile(string localPath, string remotePath, ref string errMsg)
        {
            try
            {
                string objectName = DataIntegratorUtils.GetCloudStorageFileFullName(_gcpCloudStorageSetting.FolderName, remotePath);

                using (var fileStream = File.OpenRead(localPath))
                {
                    _storageClient.UploadObject(_gcpCloudStorageSetting.BucketName, objectName, null, fileStream);
                }

                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
        }

        public void Rename_bak(string oldPath, string newPath)
        {
            // GCP Storage doesn't support direct renaming
            _storageClient.CopyObject(_gcpCloudStorageSetting.BucketName, oldPath, _gcpCloudStorageSetting.BucketName, newPath);
            // Copies and then deletes with no existence checks, so a missing source or an existing
            // target surfaces as an API exception or an overwrite.
            _storageClient.DeleteObject(_gcpCloudStorageSetting.BucketName, oldPath);
        }
        public void Rename(string oldPath, string newPath)
        {
            // 元ファイルが存在しない場合
            if (!ObjectExists(oldPath))
            {
                throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
            }

            // 出力先が既にある場合
            if (ObjectExists(newPath))
            {
                throw new Exception("Target file already exists: " + newPath);
            }

            try
            {
                // Copy and delete are separate requests; if the delete fails, the object exists
                // under both names and the wrapped exception is thrown.
                _storageClient.CopyObject(
                    _gcpCloudStorageSetting.BucketName,
                    oldPath,
                    _gcpCloudStorageSetting.BucketName,
                    newPath
                );

                // コピー成功後に元ファイルを削除
                _storageClient.DeleteObject(
                    _gcpCloudStorageSetting.BucketName,
                    oldPath
                );
            }
            catch (Google.GoogleApiException ex)
            {
                // Only failures from the copy or the delete are wrapped with the HTTP status;
                // errors rethrown by ObjectExists above pass through unchanged.
                throw new Exception(
                    string.Format(
                        "GCS rename failed. StatusCode={0}, Message={1}",
                        ex.HttpStatusCode,
                        ex.Message
                    ),
                    ex
                );
            }
        }

        private bool ObjectExists(string objectName)
        {
            try
            {
                // GetObject returns metadata only; a 404 means the object is absent, and any other
                // API error is rethrown.
                _storageClient.GetObject(_gcpCloudStorageSetting.BucketName, objectName);
                return true;
            }
            catch (Google.GoogleApiException ex)
            {
                if (ex.HttpStatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }
        }
        public void DeleteFile(string remotePath)
        {
            // No existence check is made here, unlike the FTP helper; the API's own error
            // propagates.
            _storageClient.DeleteObject(_gcpCloudStorageSetting.BucketName, remotePath);
        }

        private GardetraFileInfo[] GetFolderFileListWithDatetime(string folderName)
        {
            // Lists every object under the prefix, nested ones included, and returns full object
            // names with the folder part; an object with no Updated time gets the current local
            // time.
            return _storageClient.ListObjects(_gcpCloudStorageSetting.BucketName, folderName)
                .Select(obj => new GardetraFileInfo(obj.Name, obj.Updated ?? DateTime.Now))
                .ToArray();
        }

        private string[] GetFolderFileList(string folderName)
        {
            return _storageClient.ListObjects(_gcpCloudStorageSetting.BucketName, folderName)
                .Select(obj => obj.Name)
                .ToArray();
        }
    }
}
