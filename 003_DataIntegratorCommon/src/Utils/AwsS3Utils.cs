/*
 * Lists, checks, downloads, uploads, renames and deletes S3 objects in the bucket named by an
 * AwsS3Setting. Every call first builds a client through AwsS3Connection from a shared credentials
 * file and profile, and S3 errors surface either as exceptions or as the errMsg and return-code
 * pair used by DownloadFile and UploadFile. Listing uses "/" as delimiter, so it sees only the
 * objects directly under a prefix, and both the existence checks and the file-info list build on
 * that listing. Download and upload add the setting's folder name to the given file name, while
 * rename and delete take keys exactly as given.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.Runtime.CredentialManagement;
using Amazon.S3;
using Amazon.S3.Model;
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Wraps one bucket from AwsS3Setting. Every public operation opens its own client through
    /// AwsS3Connection, so no client is shared between calls.
    /// </summary>
    public class AwsS3Utils
    {
        private AwsS3Setting _awsS3Setting;

        public AwsS3Utils(AwsS3Setting awsS3Setting)
        {
            _awsS3Setting = awsS3Setting;
        }

        /// <summary>
        /// Builds the client in three checked steps: the credentials file must exist, the named
        /// profile must load from it, and the profile must yield credentials. Each failure throws a
        /// plain Exception with its own message. The client gets the region stored in the profile.
        /// </summary>
        private AmazonS3Client AwsS3Connection()
        {
            if (!File.Exists(_awsS3Setting.ConfigFileFullPath))
            {
                throw new Exception(string.Format("\"{0}\" not found.", _awsS3Setting.ConfigFileFullPath));
            }

            var credFile = new SharedCredentialsFile(_awsS3Setting.ConfigFileFullPath);

            CredentialProfile cp = null;
            if (!credFile.TryGetProfile(_awsS3Setting.Profile, out cp))
            {
                throw new Exception("AWS credentials profile load error.");
            }

            AWSCredentials awsCredentials = null;
            if (!AWSCredentialsFactory.TryGetAWSCredentials(cp, credFile, out awsCredentials))
            {
                throw new Exception("AWS credentials information read error.");
            }

            return new AmazonS3Client(awsCredentials, cp.Region);
        }

        /// <summary>
        /// return s3 object key list
        /// </summary>
        /// <param name="FolderName"></param>
        /// <returns></returns>
        private string[] GetFolderFileList(string FolderName)
        {
            var keyList = new List<string>();
            // With Delimiter "/", S3 puts keys that contain a further "/" after the prefix into
            // CommonPrefixes instead of S3Objects, so only one level is listed. For example,
            // prefix "in/" with keys "in/a.csv" and "in/sub/b.csv" yields just "in/a.csv".
            ListObjectsRequest request = new ListObjectsRequest()
            {
                BucketName = _awsS3Setting.BucketName,
                Delimiter = "/"
            };
            // Valueが入っている場合、指定のフォルダのみを取得
            if (!string.IsNullOrEmpty(FolderName))
            {
                // The prefix is a plain string match, not a folder test: prefix "data" matches the
                // key "data.csv" as well as anything under "data/".
                request.Prefix = FolderName;
            }
            try
            {
                AmazonS3Client s3Client = AwsS3Connection();
                var objFile = s3Client.ListObjects(request);
                if (objFile != null && objFile.S3Objects != null)
                {
                    foreach (S3Object obj in objFile.S3Objects)
                    {
                        keyList.Add(obj.Key);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is logged and the exception is rethrown with its original stack, so
                // callers such as DirectoryExists and FileExists see the failure.
                DataIntegratorUtils.log.Error(ex.Message);
                throw;
            }

            return keyList.ToArray();
        }

        /// <summary>
        /// return s3 object key list with Datetime.
        /// </summary>
        /// <param name="FolderName"></param>
        /// <returns></returns>
        private GardetraFileInfo[] GetFolderFileListWithDatetime(string FolderName)
        {
            var keyList = new List<GardetraFileInfo>();
            ListObjectsRequest request = new ListObjectsRequest()
            {
                BucketName = _awsS3Setting.BucketName,
                Delimiter = "/"
            };
            // Valueが入っている場合、指定のフォルダのみを取得
            if (!string.IsNullOrEmpty(FolderName))
            {
                request.Prefix = FolderName;
            }
            try
            {
                AmazonS3Client s3Client = AwsS3Connection();
                var objFile = s3Client.ListObjects(request);
                foreach (S3Object obj in objFile.S3Objects)
                {
                    // Pairs each key with the LastModified value that the listing response
                    // reports.
                    keyList.Add(new GardetraFileInfo(obj.Key, obj.LastModified));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return keyList.ToArray();
        }

        /// <summary>
        /// GetFolderFileListWithDatetime
        /// </summary>
        /// <returns></returns>
        public GardetraFileInfo[] GetFileInfoList()
        {
            // The setting's folder name goes through GetCloudStorageFolderName first, so the
            // result holds only the objects at that single level, each with its modification time.
            return GetFolderFileListWithDatetime(DataIntegratorUtils.GetCloudStorageFolderName(_awsS3Setting.FolderName));
        }

        /// <summary>
        /// Checks folder exists.
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool DirectoryExists(string dir)
        {
            // This is true only if at least one object sits directly under dir. A prefix that
            // holds only deeper objects returns none, because of the delimiter. For example, dir
            // "a/" containing only "a/b/c.txt" gives false.
            var files = new List<string>(GetFolderFileList(dir));
            return (files.Count > 0);
        }

        /// <summary>
        /// Checks File exists.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool FileExists(string file)
        {
            var files = new List<string>(GetFolderFileList(file));
            // The full key is used as the listing prefix, which can also return longer keys. For
            // example, "in/a.csv" lists both "in/a.csv" and "in/a.csv.bak", so an exact IndexOf
            // match is required.
            return (files.IndexOf(file) >= 0);
        }

        /// <summary>
        /// Ｓ３下の指定ファイルをローカルへDownload
        /// </summary>
        /// <param name="remoteFile">Ｓ３バケットからＤｏｗｎｌｏａｄするファイル名</param>
        /// <param name="localPath">ローカルへ保存するパス名（フルパス名）</param>
        /// <param name="errMsg">エラー時のエラー理由（参照渡し）</param>
        /// <returns>１=成功　０=なし　－１＝失敗</returns>
        public int DownloadFile(string remoteFile, string localPath, ref string errMsg)
        {
            //ダウンロード
            try
            {
                // Combines the setting's folder name with remoteFile into the object key. The same
                // key is used for the existence check and for the GetObject request.
                var fullpath = DataIntegratorUtils.GetCloudStorageFileFullName(_awsS3Setting.FolderName, remoteFile);
                // A missing object returns 0 before any local file is created. The check opens its
                // own client, so a download makes two connections.
                if (!FileExists(fullpath))
                {
                    return 0;
                }

                // Create a GetObject request
                GetObjectRequest request = new GetObjectRequest()
                {
                    BucketName = _awsS3Setting.BucketName,
                    Key = fullpath,
                };

                using (AmazonS3Client s3Client = AwsS3Connection())
                {
                    // Task.Run runs the async SDK call on the thread pool and blocks until it
                    // ends. GetAwaiter().GetResult() rethrows the original exception rather than
                    // an AggregateException, so errMsg receives the SDK's message.
                    using (GetObjectResponse response = Task.Run(() => s3Client.GetObjectAsync(request)).GetAwaiter().GetResult())
                    {
                        // File.Create creates localPath or truncates an existing file. The
                        // response stream is then copied into it in full before the streams are
                        // disposed.
                        using (var fs = System.IO.File.Create(localPath))
                        {
                            response.ResponseStream.CopyTo(fs);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // errMsg is written only on this path; it is left unchanged when the method
                // returns 0 or 1.
                errMsg = ex.Message;
                return -1;
            }

            return 1;
        }

        /// <summary>
        /// Ｓ３上へローカルファイルをアップロードします。（S3パス”/aaa/aaa.txt”　など）
        /// </summary>
        /// <param name="localPath">アップロードするファイル名（フルパス指定）</param>
        /// <param name="remotePath">アップロードするＳ３ストレージのファイル名</param>
        /// <returns>True=成功　False=失敗</returns>
        public bool UploadFile(string localPath, string remotePath, ref string errMsg)
        {
            try
            {
                // The key is the setting's folder name joined with remotePath.
                var fullpath = DataIntegratorUtils.GetCloudStorageFileFullName(_awsS3Setting.FolderName, remotePath);
                // ファイルパスで指定する（ディレクトリ名を付加しないとファイル名がKeyになる）
                PutObjectRequest request = new PutObjectRequest()
                {
                    BucketName = _awsS3Setting.BucketName
                    ,
                    Key = fullpath
                    ,
                    FilePath = localPath
                };

                using (AmazonS3Client s3Client = AwsS3Connection())
                {
                    // The SDK reads the local file from FilePath, and an existing object with the
                    // same key is replaced. The response is not inspected, so success means that
                    // no exception was thrown.
                    var putResult = Task.Run(() => s3Client.PutObjectAsync(request)).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ｓ３ファイル名のリネーム処理（copyしてdelを実施）
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        public void Rename_bak(string oldPath, string newPath)
        {
            // Keys are used exactly as given, without the setting's folder name, and neither key
            // is checked before copying.
            try
            {
                // オブジェクトをコピー
                CopyObjectRequest CopyObjectRequest = new CopyObjectRequest()
                {
                    SourceBucket = _awsS3Setting.BucketName
                    ,
                    SourceKey = oldPath
                    ,
                    DestinationBucket = _awsS3Setting.BucketName
                    ,
                    DestinationKey = newPath
                };

                // オブジェクトを削除
                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
                {
                    BucketName = _awsS3Setting.BucketName
                    ,
                    Key = oldPath
                };
                using (var s3Client = AwsS3Connection())
                {

                    // Copy must finish before delete so the data always exists under at least one
                    // key. If the copy throws, the delete is never reached and the old object
                    // stays.
                    Task.Run(() => s3Client.CopyObjectAsync(CopyObjectRequest)).GetAwaiter().GetResult();
                    Task.Run(() => s3Client.DeleteObjectAsync(deleteObjectRequest)).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Uses one client for the checks and for the copy and delete. The source must exist and
        /// the target must not, or a plain Exception is thrown. The existence checks sit outside
        /// the try, so their non-404 S3 errors surface unwrapped, while copy or delete failures are
        /// wrapped with the status and error codes. Keys are used as given.
        /// </summary>
        public void Rename(string oldPath, string newPath)
        {
            using (AmazonS3Client s3Client = AwsS3Connection())
            {
                if (!ObjectExists(s3Client, _awsS3Setting.BucketName, oldPath))
                {
                    throw new Exception(string.Format(Resources.MsgFileNotExists, oldPath));
                }

                if (ObjectExists(s3Client, _awsS3Setting.BucketName, newPath))
                {
                    throw new Exception("Target file already exists: " + newPath);
                }

                try
                {
                    // オブジェクトをコピー
                    CopyObjectRequest copyObjectRequest = new CopyObjectRequest()
                    {
                        SourceBucket = _awsS3Setting.BucketName,
                        SourceKey = oldPath,
                        DestinationBucket = _awsS3Setting.BucketName,
                        DestinationKey = newPath
                    };

                    // オブジェクトを削除
                    DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
                    {
                        BucketName = _awsS3Setting.BucketName,
                        Key = oldPath
                    };

                    // Unlike the other methods, the async calls are blocked on directly rather
                    // than through Task.Run. As before, delete runs only after the copy has
                    // returned without error.
                    s3Client.CopyObjectAsync(copyObjectRequest).GetAwaiter().GetResult();
                    s3Client.DeleteObjectAsync(deleteObjectRequest).GetAwaiter().GetResult();
                    return;
                }
                catch (AmazonS3Exception ex)
                {
                    throw new Exception(
                        string.Format(
                            "S3 rename failed. StatusCode={0}, ErrorCode={1}, Message={2}",
                            ex.StatusCode, ex.ErrorCode, ex.Message),
                        ex);
                }
            }
        }

        /// <summary>
        /// Sends a metadata (HEAD) request for the key. A 404 status or the "NotFound" error code
        /// means the object is absent, while any other S3 error, such as access denied, is rethrown
        /// instead of being read as absence.
        /// </summary>
        private bool ObjectExists(AmazonS3Client client, string bucketName, string key)
        {
            try
            {
                client.GetObjectMetadataAsync(bucketName, key).GetAwaiter().GetResult();
                return true;
            }
            catch (AmazonS3Exception ex)
            {
                if (ex.StatusCode == System.Net.HttpStatusCode.NotFound ||
                    ex.ErrorCode == "NotFound")
                {
                    return false;
                }

                throw;
            }
        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        /// <param name="remotePath"></param>
        public void DeleteFile(string remotePath)
        {
            // The key is used as given, without the setting's folder name. S3 treats deleting a
            // key that does not exist as success, so no error is raised in that case.
            try
            {
                DeleteObjectRequest deleteObjectRequest = new DeleteObjectRequest()
                {
                    BucketName = _awsS3Setting.BucketName,
                    Key = remotePath
                };
                using (var s3Client = AwsS3Connection())
                {
                    var res = Task.Run(() => s3Client.DeleteObjectAsync(deleteObjectRequest)).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
