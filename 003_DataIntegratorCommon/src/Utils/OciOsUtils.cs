/*
 * Gives access to an Oracle Cloud Infrastructure Object Storage bucket, addressed by the namespace
 * and bucket name in OciOsSetting. Each operation builds a fresh ObjectStorageClient from the
 * config file and profile, and runs the asynchronous SDK calls synchronously by wrapping them in
 * Task.Run and blocking on GetAwaiter().GetResult(). GetResult rethrows the task's own exception,
 * not an AggregateException, so OciException handlers below can catch it directly.
 * GetFileInfoList, DownloadFile and UploadFile resolve names against FolderName through
 * DataIntegratorUtils, while DirectoryExists, Rename, Rename_ and DeleteFile use names as given.
 * DownloadFile and UploadFile report failure through return values and errMsg, and the rest throw.
 */
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;
using Oci.Common;
using Oci.Common.Auth;
using Oci.Common.Model;
using Oci.ObjectstorageService;
using Oci.ObjectstorageService.Models;
using Oci.ObjectstorageService.Requests;
using Oci.ObjectstorageService.Responses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace DataIntegratorCommon.Utils
{
    public class OciOsUtils
    {
        private OciOsSetting _ociOsSetting;

        public OciOsUtils(OciOsSetting ociOsSetting)
        {
            _ociOsSetting = ociOsSetting;
        }

        private ObjectStorageClient OciOsConnection()
        {
            // The config file is checked before every client is built, so a missing file fails
            // each operation with a message naming the path.
            if (!File.Exists(_ociOsSetting.ConfigFileFullPath))
            {
                throw new Exception(string.Format("\"{0}\" not found.", _ociOsSetting.ConfigFileFullPath));
            }
            // Profile selects which section of the config file supplies the credentials.
            ConfigFileAuthenticationDetailsProvider configFileAuthenticationDetailsProvider = new ConfigFileAuthenticationDetailsProvider(_ociOsSetting.ConfigFileFullPath, _ociOsSetting.Profile, null);
            return new ObjectStorageClient(configFileAuthenticationDetailsProvider, new ClientConfiguration(), null);
        }

        public GardetraFileInfo[] GetFileInfoList()
        {
            string remoteFolder = DataIntegratorUtils.GetCloudStorageFolderName(_ociOsSetting.FolderName);
            return GetFolderFileListWithDatetime(remoteFolder);
        }

        private string[] GetFolderFileList(string FolderName)
        {
            ObjectStorageClient osClient;
            List<string> fi = new List<string>();

            // Delimiter "/" makes the listing one level deep: with prefix "in/", "in/a.csv" is
            // returned but "in/sub/b.csv" is not, because it is rolled up into the "in/sub/"
            // prefix, which is outside Objects.
            ListObjectsRequest listObjectRequest = new ListObjectsRequest
            {
                BucketName = _ociOsSetting.BucketName,
                NamespaceName = _ociOsSetting.NamespaceName,
                Delimiter = "/"
            };

            // With no folder name there is no prefix, so only the objects at the top level of the
            // bucket are listed.
            if (!String.IsNullOrEmpty(FolderName))
            {
                listObjectRequest.Prefix = FolderName;
            }

            try
            {
                osClient = OciOsConnection();

                ListObjectsResponse listObjectResponse = new ListObjectsResponse();

                listObjectResponse = Task.Run<ListObjectsResponse>(() => osClient.ListObjects(listObjectRequest)).GetAwaiter().GetResult();

                if (listObjectResponse != null)
                {
                    System.Collections.Generic.IReadOnlyCollection<ObjectSummary> items = listObjectResponse.ListObjects.Objects;
                    foreach (ObjectSummary item in items)
                    {
                        fi.Add(item.Name);

                        // Each listed name is also written to standard output.
                        Console.WriteLine(item.Name);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return fi.ToArray();
        }

        private GardetraFileInfo[] GetFolderFileListWithDatetime(string FolderName)
        {
            ObjectStorageClient osClient;
            List<GardetraFileInfo> fi = new List<GardetraFileInfo>();

            // Same one-level listing as GetFolderFileList, but each name is paired with its
            // modification time.
            ListObjectsRequest listObjectRequest = new ListObjectsRequest
            {
                BucketName = _ociOsSetting.BucketName,
                NamespaceName = _ociOsSetting.NamespaceName,
                Delimiter = "/"
            };

            if (!String.IsNullOrEmpty(FolderName))
            {
                listObjectRequest.Prefix = FolderName;
            }

            try
            {
                osClient = OciOsConnection();

                ListObjectsResponse listObjectResponse = new ListObjectsResponse();

                listObjectResponse = Task.Run<ListObjectsResponse>(() => osClient.ListObjects(listObjectRequest)).GetAwaiter().GetResult();

                if (listObjectResponse != null)
                {
                    System.Collections.Generic.IReadOnlyCollection<ObjectSummary> items = listObjectResponse.ListObjects.Objects;
                    foreach (ObjectSummary item in items)
                    {
                        // Names are full object names, prefix included; an object without
                        // TimeModified gets the current local time.
                        fi.Add(new GardetraFileInfo(item.Name, item.TimeModified.HasValue ? item.TimeModified.Value : DateTime.Now));

                        Console.WriteLine(item.Name);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return fi.ToArray();
        }

        public bool DirectoryExists(string dir)
        {
            List<string> fil = new List<string>(GetFolderFileList(dir));

            // True only when at least one object lies directly under dir, so a folder that holds
            // only subfolders gives false.
            return fil.Count > 0;
        }

        private bool OciFileExists(string file)
        {
            List<string> fil = new List<string>(GetFolderFileList(file));

            // A listing with the file name as prefix also returns names that merely start with it,
            // such as "a.csv.bak" for "a.csv", so only an exact match counts.
            return fil.IndexOf(file) >= 0;
        }

        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            // ret stays 0 when the object does not exist, which is the "not found" result.
            int ret = 0;
            try
            {
                string osRemoteFile = DataIntegratorUtils.GetCloudStorageFileFullName(_ociOsSetting.FolderName, remoteFile);

                GetObjectRequest getObjectRequest = new GetObjectRequest();
                getObjectRequest.BucketName = _ociOsSetting.BucketName;
                getObjectRequest.NamespaceName = _ociOsSetting.NamespaceName;
                getObjectRequest.ObjectName = osRemoteFile;

                using (ObjectStorageClient osClient = OciOsConnection())
                {
                    // A HEAD request comes first, so a missing object returns 0 without creating
                    // or emptying the local file.
                    if (ObjectExists(osClient, osRemoteFile))
                    {
                        var get_obj_response = Task.Run<GetObjectResponse>(() => osClient.GetObject(getObjectRequest)).GetAwaiter().GetResult();

                        using (Stream fileStream = File.Create(localPath))
                        {
                            // File.Create above overwrites any existing local file with the
                            // object's bytes.
                            get_obj_response.InputStream.CopyTo(fileStream);
                        }

                        ret = 1;
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }
            // Reached only after an exception, whose message is already in errMsg.
            return -1;
        }

        public bool UploadFile(string localPath, string remotePath, ref string errMsg)
        {
            try
            {
                string osRemotePath = DataIntegratorUtils.GetCloudStorageFileFullName(_ociOsSetting.FolderName, remotePath);

                PutObjectRequest request = new PutObjectRequest
                {
                    BucketName = _ociOsSetting.BucketName,
                    NamespaceName = _ociOsSetting.NamespaceName,
                    ObjectName = osRemotePath,
                    PutObjectBody = new FileStream(localPath, FileMode.Open)
                };

                // The body is put under using before the client is built, so the local file is
                // closed even when OciOsConnection throws over a missing config file.
                using (request.PutObjectBody)
                using (ObjectStorageClient osClient = OciOsConnection())
                {
                    Task.Run<PutObjectResponse>(() => osClient.PutObject(request)).GetAwaiter().GetResult();
                }

                return true;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return false;
        }

        /// <summary>
        /// A single server-side rename with no existence checks; SDK exceptions propagate
        /// unwrapped.
        /// </summary>
        public void Rename(string oldPath, string newPath)
        {
            RenameObjectDetails obj = new RenameObjectDetails();
            obj.SourceName = oldPath;
            obj.NewName = newPath;

            RenameObjectRequest renameObjectRequest = new RenameObjectRequest
            {
                BucketName = _ociOsSetting.BucketName,
                NamespaceName = _ociOsSetting.NamespaceName,
                RenameObjectDetails = obj
            };

            using (ObjectStorageClient osClient = OciOsConnection())
            {
                Task.Run<Oci.ObjectstorageService.Responses.RenameObjectResponse>(() => osClient.RenameObject(renameObjectRequest)).GetAwaiter().GetResult();
            }
        }
        /// <summary>
        /// Rename with checks: fails on a missing source or an existing target before calling the
        /// service, and wraps service errors.
        /// </summary>
        public void Rename_(string oldPath, string newPath)
        {
            using (ObjectStorageClient osClient = OciOsConnection())
            {
                // 元ファイルが存在しない場合
                if (!ObjectExists(osClient, oldPath))
                {
                    throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
                }

                // 出力先が既にある場合
                if (ObjectExists(osClient, newPath))
                {
                    throw new Exception("Target file already exists: " + newPath);
                }

                try
                {
                    RenameObjectRequest renameObjectRequest = new RenameObjectRequest
                    {
                        NamespaceName = _ociOsSetting.NamespaceName,
                        BucketName = _ociOsSetting.BucketName,
                        RenameObjectDetails = new RenameObjectDetails
                        {
                            SourceName = oldPath,
                            NewName = newPath
                        }
                    };

                    Task.Run<RenameObjectResponse>(() => osClient.RenameObject(renameObjectRequest)).GetAwaiter().GetResult();
                }
                catch (OciException ex)
                {
                    // Keeps both the HTTP status and the OCI service code in the message, with the
                    // original exception as the inner one.
                    throw new Exception(
                        string.Format(
                            "OCI Object Storage rename failed. StatusCode={0}, ServiceCode={1}, Message={2}",
                            ex.StatusCode,
                            ex.ServiceCode,
                            ex.Message),
                        ex);
                }
            }
        }
        private bool ObjectExists(ObjectStorageClient client, string objectName)
        {
            try
            {
                var request = new HeadObjectRequest
                {
                    NamespaceName = _ociOsSetting.NamespaceName,
                    BucketName = _ociOsSetting.BucketName,
                    ObjectName = objectName
                };

                // GetResult rethrows the OciException itself, which lets the NotFound test below
                // see it.
                var response = Task.Run(() => client.HeadObject(request)).GetAwaiter();
                return response.GetResult() != null;
            }
            catch (OciException ex)
            {
                // A 404 means absent; any other status is rethrown to the caller.
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    return false;
                }
                throw;
            }
        }
        public void DeleteFile(string remotePath)
        {
            DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest
            {
                BucketName = _ociOsSetting.BucketName,
                NamespaceName = _ociOsSetting.NamespaceName,
                ObjectName = remotePath
            };

            using (ObjectStorageClient osClient = OciOsConnection())
            {
                // No existence check is made; a missing object surfaces as the SDK's exception.
                Task.Run<Oci.ObjectstorageService.Responses.DeleteObjectResponse>(() => osClient.DeleteObject(deleteObjectRequest)).GetAwaiter().GetResult();
            }
        }
    }
}
