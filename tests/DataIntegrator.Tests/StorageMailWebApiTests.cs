/*
 * Runs copy mappings between local CSV files and FTP, SFTP, Azure Blob, S3, web API and OData
 * endpoints, then checks the results, the copied rows, the server request logs and the mails that
 * the local SMTP server stores under Srv. Run builds an append mapping that copies the id and name
 * columns and hands it to TestConfig.Run. RoundTrip calls Run twice, first to write a CSV onto a
 * storage and then to read it back into out.csv. Failure cases attach the UseSmtp templates, give
 * the mapping a unique name and then find its error mail by that name with Received. Web API cases
 * load api_items in PostgreSQL through CopiedRows and compare the rows as one joined string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataIntegratorCommon.Setting;
using Xunit;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegrator.Tests {
    /// <summary>
    /// Storages, mail and web APIs through DataIntegratorWorker.CopyData, against the servers .ci/servers starts on 127.0.0.1
    /// (user gardetra/gardetra) and the web API / OData server of stubs/WebApiServer.
    /// </summary>
    public class StorageMailWebApiTests {
        /// <summary>
        /// Folder of the local test servers: Received reads mails from its mail/new subfolder, and
        /// the SFTP key and the cloud PEM key are also read from under it.
        /// </summary>
        private const string Srv = "/var/lib/gardetra-test";
        /// <summary>
        /// Expected CSV text with CRLF line ends and no quotes; the output is compared only after
        /// its double quotes are stripped, so quoted writes still match.
        /// </summary>
        private const string Csv = "id,name\r\n1,a\r\n2,b\r\n";

        /// <summary>
        /// Local CSV connection with ID L, built anew on each call; RoundTrip and
        /// MailProcessorWithTemplate write in.csv into its File_FilePath.
        /// </summary>
        private static ConnectionTaskSetting Local(TestConfig c) => c.LocalFolder("L", DatabaseType.CSV);

        /// <summary>
        /// Builds an append mapping from table fromName of from to table toName of to, maps id and
        /// name each to itself, lets setup change it, and returns whatever TestConfig.Run gives for
        /// it with the two connections and the optional templates.
        /// </summary>
        private static MappingWorkResult Run(TestConfig c, ConnectionTaskSetting from, ConnectionTaskSetting to, string fromName, string toName,
            Action<TableMappingSetting> setup = null, List<MailTemplateSetting> templates = null) {
            // The MappingID joins the two connection IDs, e.g. "MLS" for L to S; the random
            // MappingName stays unique unless setup replaces it.
            var mapping = new TableMappingSetting { MappingID = "M" + from.ConnectionID + to.ConnectionID, MappingName = "m-" + Guid.NewGuid().ToString("N"),
                SelectMode = SelectTableMode.Table, UpdateMode = DataUpdateMode.Append, ConnectionIDFrom = from.ConnectionID, ConnectionIDTo = to.ConnectionID,
                SchemaNameFrom = "public", TableNameFrom = fromName, SchemaNameTo = "public", TableNameTo = toName };
            mapping.ColumnMappings = new[] { "id", "name" }.Select(n => new ColumnMappingSetting { ColumnNameFrom = n, ColumnNameTo = n }).ToList();
            // Both CSV sides get a comma delimiter and double-quote quoting, which matches Csv;
            // the loop writes into the CsvSettingFrom and CsvSettingTo objects that the new
            // mapping already holds.
            foreach (var csv in new[] { mapping.CsvSettingFrom, mapping.CsvSettingTo }) { csv.CsvDelimiter = ","; csv.CsvQuote = "\""; }
            // setup runs last, so it can override any default set above, such as MappingName or
            // the processors.
            setup?.Invoke(mapping);
            return c.Run(mapping, new List<ConnectionTaskSetting> { from, to }, templates);
        }

        /// <summary>System mails and mail processors go to the SMTP server that keeps them in a maildir; the template is sent on errors.</summary>
        private static List<MailTemplateSetting> UseSmtp(TestConfig c) {
            // The SMTP server is set on the shared system settings of c, so it stays in effect for
            // every later Run on this config, not only the run that is given the templates.
            c.System.SmtpServer = new GardetraSmtpServer { SmtpHost = "127.0.0.1", SmtpPort = 2525, SecureSocketOptions = MailKit.Security.SecureSocketOptions.None,
                FromAddress = "gardetra@localhost", FromAddressDisplay = "Gardetra" };
            // IsErrorTarget makes failed runs send T1. Its subject carries {MappingName}, which is
            // how Received picks out the mail, and its body yields the "Error:" and "Output:" text
            // that the tests match.
            return new List<MailTemplateSetting> { new MailTemplateSetting { MailTemplateId = "T1", MailTemplateName = "t1", IsErrorTarget = true,
                MailMessage = new MailMessageInfo("ops@localhost", "", "[{MappingName}] result", "Error:{ErrorMessage} Output:{OutputFile}") } };
        }

        /// <summary>The received mail whose subject names the mapping.</summary>
        private static MimeKit.MimeMessage Received(string mappingName) =>
            Directory.GetFiles(Srv + "/mail/new").Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.Subject.Contains(mappingName));

        /// <summary>Copies a local CSV onto the storage, then back from it into another local CSV.</summary>
        private static void RoundTrip(TestConfig c, FileStorageSetting storage) {
            // The storage file gets a random name so that runs on the shared servers never read
            // each other's files.
            string name = Guid.NewGuid().ToString("N") + ".csv";
            File.WriteAllText(Path.Combine(Local(c).FileStorageConfig.File_FilePath, "in.csv"), Csv);
            // Upload step: local in.csv goes onto the storage under the random name.
            Assert.Equal(MappingWorkResult.HaveData, Run(c, Local(c), TestConfig.FileConnection("S", DatabaseType.CSV, storage), "in.csv", name));
            // Download step: the same storage file comes back into the local out.csv.
            Assert.Equal(MappingWorkResult.HaveData, Run(c, TestConfig.FileConnection("S", DatabaseType.CSV, storage), Local(c), name, "out.csv"));
            // out.csv is read from c.Root/files with its quotes removed, so the round trip has to
            // keep the rows and the CRLF line ends unchanged.
            Assert.Equal(Csv, File.ReadAllText(Path.Combine(c.Root, "files", "out.csv")).Replace("\"", ""));
        }

        /// <summary>
        /// FTP round trip on port 2121, then a login with a bad password whose server error has to
        /// reach the template mail.
        /// </summary>
        [Fact]
        public void Ftp() {
            using (var c = new TestConfig()) {
                var ftp = new FtpSetting { FTP_HOST = "127.0.0.1", FTP_PORT = 2121, FTP_UserId = "gardetra", FTP_FOLDER = "/home/gardetra" };
                // The password goes through SetFTPUserPassword with c.SystemId rather than into a
                // plain field.
                ftp.SetFTPUserPassword("gardetra", c.SystemId);
                var storage = new FileStorageSetting { FileStorageType = GardetraFileStorageType.FTP, File_FtpSetting = ftp };
                RoundTrip(c, storage);
                // The same storage object now holds a wrong password, so the next run fails at
                // login before any file is read.
                ftp.SetFTPUserPassword("wrong", c.SystemId);
                string name = "ftp-" + Guid.NewGuid().ToString("N");
                Assert.Equal(MappingWorkResult.Error, Run(c, TestConfig.FileConnection("S", DatabaseType.CSV, storage), Local(c), "in.csv", "out.csv", m => m.MappingName = name, UseSmtp(c)));
                // The mailed error must carry the server's 530 reply text exactly.
                Assert.Contains("Error:Code: 530 Message: Login incorrect.", Received(name).TextBody);
            }
        }

        /// <summary>
        /// Key-based SFTP on port 2222, using the key file under Srv and an empty passphrase;
        /// afterwards a source file that does not exist yields NoData rather than Error.
        /// </summary>
        [Fact]
        public void Sftp() {
            using (var c = new TestConfig()) {
                var ssh = new SshSetting { SSH_HOST = "127.0.0.1", SSH_PORT = 2222, SSH_UserId = "gardetra", SSH_keyFilePath = Srv + "/ssh/id_ed25519" };
                ssh.SetSSHKeyPassPhrase("", c.SystemId);
                var storage = new FileStorageSetting { FileStorageType = GardetraFileStorageType.SFTP, File_SshSetting = ssh };
                RoundTrip(c, storage);
                Assert.Equal(MappingWorkResult.NoData, Run(c, TestConfig.FileConnection("S", DatabaseType.CSV, storage), Local(c), "missing.csv", "out.csv"));
            }
        }

        [Fact]
        public void AzureBlob() {
            using (var c = new TestConfig()) {
                const string conn = "DefaultEndpointsProtocol=http;AccountName=devstoreaccount1;AccountKey=Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1;";
                // The container is created if absent before the round trip, so the first upload
                // has a container to write into.
                new Azure.Storage.Blobs.BlobContainerClient(conn, "gardetra").CreateIfNotExists();
                var blob = new AzureBlobStorageSetting { ContainerName = "gardetra", FolderName = "in" };
                // The connection string is stored through SetConnectionString with c.SystemId,
                // like the other secrets.
                blob.SetConnectionString(conn, c.SystemId);
                RoundTrip(c, new FileStorageSetting { FileStorageType = GardetraFileStorageType.AZUREBS, File_AzureBlobStorageSetting = blob });
            }
        }

        /// <summary>Skipped where no moto_server listens on 127.0.0.1:5000 (moto is not in Debian's packages or on npm; .ci/servers starts it where installed).</summary>
        private sealed class MotoFactAttribute : FactAttribute {
            public MotoFactAttribute() {
                // The port is probed when xUnit builds the attribute. Only a SocketException on
                // connect sets Skip, which reports the test as skipped; any other exception still
                // propagates.
                try { using (var probe = new System.Net.Sockets.TcpClient()) probe.Connect("127.0.0.1", 5000); } catch (System.Net.Sockets.SocketException) { Skip = "moto_server is not running on 127.0.0.1:5000"; }
            }
        }

        /// <summary>The SDK reaches moto_server through its own endpoint setting AWS_ENDPOINT_URL_S3; the profile comes from the credentials file.</summary>
        [MotoFact]
        public void AwsS3() {
            using (var c = new TestConfig()) {
                // Sets the S3 endpoint for the whole process, so both the test's own client below
                // and the copy engine's client reach the local server.
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:5000");
                string credentials = Path.Combine(c.Root, "credentials"), bucket = "gardetra-" + Guid.NewGuid().ToString("N");
                // Credentials file written under c.Root; its section name matches Profile below
                // and it also sets the region to us-east-1.
                File.WriteAllText(credentials, "[gardetra]\naws_access_key_id = testing\naws_secret_access_key = testing\nregion = us-east-1\n");
                // The bucket is made directly with the SDK under a random name, so parallel or
                // repeated runs never share one.
                using (var s3 = new Amazon.S3.AmazonS3Client(new Amazon.Runtime.BasicAWSCredentials("testing", "testing"), Amazon.RegionEndpoint.USEast1))
                    s3.PutBucket(bucket);
                var storage = new FileStorageSetting { FileStorageType = GardetraFileStorageType.AWSS3,
                    File_AwsS3Setting = new AwsS3Setting { ConfigFileFullPath = credentials, Profile = "gardetra", BucketName = bucket, FolderName = "in" } };
                RoundTrip(c, storage);
            }
        }

        /// <summary>
        /// Local-to-local copy whose success processor sends template T1 with the output file and
        /// the log attached; the mail found by its mapping name is checked for recipient, output
        /// path, an .xml attachment and the out.csv content.
        /// </summary>
        [Fact]
        public void MailProcessorWithTemplate() {
            using (var c = new TestConfig()) {
                var templates = UseSmtp(c);
                File.WriteAllText(Path.Combine(Local(c).FileStorageConfig.File_FilePath, "in.csv"), Csv);
                string name = "mail-" + Guid.NewGuid().ToString("N");
                Assert.Equal(MappingWorkResult.HaveData, Run(c, Local(c), Local(c), "in.csv", "out.csv", m => {
                    m.MappingName = name;
                    // The processor sits on ProcessorOnSuccess, so T1 is sent after this
                    // successful run even though T1 is marked as an error target.
                    m.ProcessorOnSuccess = new TableMappingCustomProcessor { HaveMailSendProcessor = true, ProcessorMailTemplateID = "T1", MailAttachOutputFile = true, MailAttachLog = true };
                }, templates));
                var mail = Received(name);
                Assert.Equal("ops@localhost", mail.To.Mailboxes.Single().Address);
                Assert.Contains("Output:" + Path.Combine(c.Root, "files", "out.csv"), mail.TextBody);
                // With MailAttachLog set, one attachment whose name ends in .xml is expected.
                Assert.Contains(mail.Attachments, a => ((MimeKit.MimePart)a).FileName.EndsWith(".xml"));
                var attachment = (MimeKit.MimePart)mail.Attachments.Single(a => ((MimeKit.MimePart)a).FileName == "out.csv");
                using (var text = new MemoryStream()) {
                    // DecodeTo reverses the attachment's transfer encoding into the raw bytes of
                    // the file.
                    attachment.Content.DecodeTo(text);
                    // A UTF-8 BOM may lead the file, so it is trimmed along with the quotes before
                    // the text is compared to Csv.
                    Assert.Equal(Csv, System.Text.Encoding.UTF8.GetString(text.ToArray()).TrimStart('\uFEFF').Replace("\"", ""));
                }
            }
        }

        /// <summary>
        /// Three id/name records for the web API server to return; in pages of two they take two
        /// requests.
        /// </summary>
        private static readonly Dictionary<string, object>[] Records = { new Dictionary<string, object> { ["id"] = 1, ["name"] = "a" },
            new Dictionary<string, object> { ["id"] = 2, ["name"] = "b" }, new Dictionary<string, object> { ["id"] = 3, ["name"] = "c" } };

        /// <summary>
        /// Web service connection W of the given kind. The password and the API key both get the
        /// same secret and the user is always "u", so one helper serves the anonymous, basic and
        /// API-key cases alike.
        /// </summary>
        private static ConnectionTaskSetting Api(TestConfig c, DatabaseType kind, string baseUrl, GardetraWebServiceApiAuthentication auth, string secret) {
            var api = new WebServiceApiSetting { BaseUrl = baseUrl, AuthenticationWay = auth, Username = "u", ApiKeyHeaderName = "X-Api-Key" };
            api.SetPassword(secret, c.SystemId);
            api.SetApiKey(secret, c.SystemId);
            return TestConfig.FileConnection("W", kind, new FileStorageSetting { FileStorageType = GardetraFileStorageType.WEBSERVICEAPI, File_WebServiceApiSetting = api });
        }

        /// <summary>
        /// Prepares api_items in PostgreSQL, copies source into it with an optional setup, and
        /// returns TestConfig.PostgresRows, for example "1:a|2:b|3:c" for the three Records.
        /// </summary>
        private static string CopiedRows(TestConfig c, ConnectionTaskSetting source, string from, Action<TableMappingSetting> setup = null) {
            // Called with no row values, unlike the seeded adm_src table, so the returned rows
            // come only from the copy.
            TestConfig.PostgresTable("api_items");
            Assert.Equal(MappingWorkResult.HaveData, Run(c, source, c.Postgres("P"), from, "api_items", setup));
            return TestConfig.PostgresRows("api_items");
        }

        /// <summary>
        /// Paged JSON API into PostgreSQL for each auth mode; for Basic and ApiKey a wrong secret
        /// must then fail with a 401 that reaches the error mail.
        /// </summary>
        [Theory]
        [InlineData(GardetraWebServiceApiAuthentication.Anonymous)]
        [InlineData(GardetraWebServiceApiAuthentication.Basic)]
        [InlineData(GardetraWebServiceApiAuthentication.ApiKey)]
        public void WebApiIntoPostgres(GardetraWebServiceApiAuthentication auth) {
            using (var c = new TestConfig())
            using (var server = new WebApiServer.WebApiServer(Records, 2)) {
                // These credentials match the "u" user, the X-Api-Key header and the "secret"
                // value that Api sends.
                if (auth == GardetraWebServiceApiAuthentication.Basic) { server.User = "u"; server.Password = "secret"; }
                if (auth == GardetraWebServiceApiAuthentication.ApiKey) { server.ApiKeyHeader = "X-Api-Key"; server.ApiKey = "secret"; }
                Action<TableMappingSetting> setup = m => {
                    // Rows are the elements under the top-level "items" at depth 1, and each
                    // column reads the element of the same name one level below, at depth 2.
                    m.JsonSettingFrom.SelectedXmlElementName = "items"; m.JsonSettingFrom.SelectedXmlElementDepth = 1;
                    foreach (var column in m.ColumnMappings) { column.XmlElementNameFrom = column.ColumnNameFrom; column.XmlElementDepthFrom = 2; }
                    // Page-number paging with a size of 2: the three records arrive as page 1 with
                    // two rows and page 2 with one row.
                    m.WebRequestSettingFrom.PagingSetting = new WebServiceApiPagingSetting { PagingMode = WebServiceApiPagingMode.PageNumber, PageParamName = "page", PageSize = 2 };
                };
                Assert.Equal("1:a|2:b|3:c", CopiedRows(c, Api(c, DatabaseType.JSON, server.BaseUrl + "api", auth, "secret"), "items", setup));
                // Exactly two requests: page 2, shorter than PageSize, ends the paging without a
                // third call.
                Assert.Equal(new[] { "/api/items?page=1", "/api/items?page=2" }, server.Requests);
                // Anonymous has no credential that could be made wrong, so its case ends here.
                if (auth == GardetraWebServiceApiAuthentication.Anonymous) return;
                string name = "api-" + Guid.NewGuid().ToString("N");
                // The same setup is reused and only the name changes, so the run can fail only at
                // authentication and not while reading the JSON.
                Assert.Equal(MappingWorkResult.Error, Run(c, Api(c, DatabaseType.JSON, server.BaseUrl + "api", auth, "wrong"), c.Postgres("P"), "items", "api_items",
                    m => { setup(m); m.MappingName = name; }, UseSmtp(c)));
                Assert.Contains("Error: 401 - Unauthorized", Received(name).TextBody);
            }
        }

        /// <summary>
        /// OData v2 and v4 of the same server: the engine asks for id,name with $select and pages
        /// with $skip.
        /// </summary>
        [Theory]
        [InlineData("v2")]
        [InlineData("v4")]
        public void ODataIntoPostgres(string version) {
            using (var c = new TestConfig())
            using (var server = new WebApiServer.WebApiServer(Records, 2)) {
                Assert.Equal("1:a|2:b|3:c", CopiedRows(c, Api(c, DatabaseType.OData, server.BaseUrl + "odata/" + version, GardetraWebServiceApiAuthentication.Anonymous, ""), "Items"));
                // The second request skips the two rows that the first one returned.
                Assert.Equal(new[] { $"/odata/{version}/Items?$select=id,name", $"/odata/{version}/Items?$select=id,name&$skip=2" }, server.Requests);
            }
        }

        /// <summary>
        /// No local server exists for these two: the copy engine builds the client from the credential file and the request stops at the
        /// cloud endpoint it names (GCS: the OAuth token request to oauth2.googleapis.com; OCI: objectstorage.REGION.oraclecloud.com).
        /// </summary>
        [Theory]
        [InlineData(GardetraFileStorageType.GCPCS)]
        [InlineData(GardetraFileStorageType.OCIOS)]
        public void CloudStorageWithoutLocalServer(GardetraFileStorageType kind) {
            using (var c = new TestConfig()) {
                // keyFile is the PEM key under Srv; config holds a service-account JSON for GCS or
                // an INI DEFAULT profile for OCI, and both point at that key.
                string keyFile = Srv + "/cloud/key.pem", config = Path.Combine(c.Root, "cloud.config");
                File.WriteAllText(config, kind == GardetraFileStorageType.GCPCS
                    ? new Newtonsoft.Json.Linq.JObject { ["type"] = "service_account", ["project_id"] = "p", ["private_key_id"] = "1", ["private_key"] = File.ReadAllText(keyFile),
                        ["client_email"] = "a@p.iam.gserviceaccount.com", ["client_id"] = "1", ["token_uri"] = "https://oauth2.googleapis.com/token" }.ToString()
                    : $"[DEFAULT]\nuser=ocid1.user.oc1..a\nfingerprint=11:22:33:44:55:66:77:88:99:00:aa:bb:cc:dd:ee:ff\nkey_file={keyFile}\ntenancy=ocid1.tenancy.oc1..a\nregion=ap-tokyo-1\n");
                // Both cloud settings are filled in, and FileStorageType alone decides which of
                // them the engine uses.
                var storage = new FileStorageSetting { FileStorageType = kind,
                    File_GcpCloudStorageSetting = new GcpCloudStorageSetting { ConfigFileFullPath = config, BucketName = "gardetra", FolderName = "in" },
                    File_OciOsSetting = new OciOsSetting { ConfigFileFullPath = config, Profile = "DEFAULT", BucketName = "gardetra", NamespaceName = "n", FolderName = "in" } };
                // Only the Error result is checked, because the run stops at the cloud endpoint
                // before in.csv could be read.
                Assert.Equal(MappingWorkResult.Error, Run(c, TestConfig.FileConnection("S", DatabaseType.CSV, storage), Local(c), "in.csv", "out.csv"));
            }
        }
    }
}
