/*
 * Reads and changes the shared GardetraSystem.config and the local worker settings that hold the
 * protected management keys. A change goes through two steps. Prepare snapshots the shared file
 * bytes and the local settings and builds the new client id on clones. Commit then re-reads both
 * files, refuses to write if either changed since the snapshot, and writes the local file before
 * the shared one. Cluster detection and the running-agent check gate these writes, and
 * MigrateLegacySingle and InitializeNew are fixed Prepare-then-Commit sequences for system-managed
 * mode.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Carries a prepared change from Prepare to Commit. The internal fields are the snapshot
    /// Commit compares against, and OriginalFile is null when no shared file existed at preparation
    /// time.
    /// </summary>
    public sealed class ManagementKeyChange
    {
        public GardetraSystemSettings SystemSettings { get; internal set; }
        public GardetraWorkerBasicSetting LocalSettings { get; internal set; }
        public bool WritesSharedSettings { get; internal set; }
        internal byte[] OriginalFile;
        internal string SharedPath;
        internal GardetraWorkerBasicSetting OriginalLocal;
    }
    public static class ManagementKeySettings
    {
        public static GardetraSystemSettings ReadExisting(GardetraWorkerBasicSetting basic)
        {
            return ReadExisting(basic, null);
        }
        /// <summary>
        /// Loads the shared settings from basic.ConfigFilePath and attaches worker settings to
        /// them. By default that is a clone of basic; the local file's settings are used instead
        /// when that file exists and names the same config folder.
        /// </summary>
        public static GardetraSystemSettings ReadExisting(GardetraWorkerBasicSetting basic, string localSettingsPath)
        {
            var settings = AtomicSettingsFile.Read<GardetraSystemSettings>(Path.Combine(
                basic.ConfigFilePath,
                "GardetraSystem.config"));
            if (settings.MappingExecutionSettings == null ||
                settings.MappingExecutionSettings.ClientId == null)
                throw ManagementKeyException.FromResource(
                    "ClientIdMissing");
            settings.WorkerBasicSetting = basic.Clone();
            if (localSettingsPath != null && File.Exists(localSettingsPath))
            {
                var local = AtomicSettingsFile.Read<GardetraWorkerBasicSetting>(localSettingsPath);
                // Both paths go through GetFullPath and are compared without case, so a relative
                // and an absolute spelling of the same folder still match. A local file pointing
                // at another folder is ignored.
                if (string.Equals(Path.GetFullPath(local.ConfigFilePath),
                    Path.GetFullPath(basic.ConfigFilePath),
                    StringComparison.OrdinalIgnoreCase))
                    settings.WorkerBasicSetting = local;
            }
            settings.MappingExecutionSettings.BindManagementKeys(
                settings.WorkerBasicSetting);
            return settings;
        }
        /// <summary>
        /// True only when the folder exists and holds at least one .config file somewhere below it.
        /// </summary>
        public static bool HasConfigurationFiles(string folder)
        {
            return Directory.Exists(folder) &&
                Directory.EnumerateFiles(folder, "*.config",
                    SearchOption.AllDirectories).Any();
        }
        /// <summary>
        /// Returns early when the in-memory worker settings already carry a system management key.
        /// Otherwise it takes the key from the local file, generating and saving one there only if
        /// that file lacks it. It then copies the array into the worker settings so the two objects
        /// do not share it.
        /// </summary>
        internal static void EnsureSystemManagementKey(GardetraSystemSettings settings, string localPath)
        {
            var worker = settings.WorkerBasicSetting;
            if (worker.ProtectedSystemManagementKey != null &&
                worker.ProtectedSystemManagementKey.Length != 0)
                return;
            settings.MappingExecutionSettings.RequireSystemId();
            var local = File.Exists(localPath)
                ? AtomicSettingsFile.Read<GardetraWorkerBasicSetting>(localPath)
                : worker.Clone();
            if (local.ProtectedSystemManagementKey == null ||
                local.ProtectedSystemManagementKey.Length == 0)
            {
                ClientIdProtection.EnsureSystemManagementKey(local);
                // Stamped before writing, because Commit later compares this timestamp to detect
                // local edits made after a change was prepared.
                local.LastUpdateTime = DateTime.Now;
                AtomicSettingsFile.WriteBytes(localPath,
                    AtomicSettingsFile.Serialize(local), true);
            }
            worker.ProtectedSystemManagementKey =
                (byte[])local.ProtectedSystemManagementKey.Clone();
            worker.LastUpdateTime = local.LastUpdateTime;
            settings.MappingExecutionSettings.BindManagementKeys(worker);
        }
        /// <summary>
        /// A cluster means more than one agent config in the WorkerAgent subfolder, or exactly one
        /// whose HighAvailabilityNodeType is non-zero. A missing subfolder or an empty one means no
        /// cluster.
        /// </summary>
        public static bool IsCluster(string folder)
        {
            var agentFolder = Path.Combine(folder,
                CommonEnums.SettingFileType.WorkerAgent.ToString());
            if (!Directory.Exists(agentFolder)) return false;
            var files = Directory.GetFiles(agentFolder, "*.config");
            if (files.Length > 1) return true;
            return files.Any(file => AtomicSettingsFile.Read<WorkerAgentSetting>(file)
                .HighAvailabilityNodeType != 0);
        }

        /// <summary>
        /// Allowed only for a non-cluster folder whose agent configs all have a blank host name or
        /// this machine's name, compared without case. With no agent folder, or no agent configs,
        /// it is allowed.
        /// </summary>
        static bool CanMigrateAutomatically(string folder)
        {
            if (IsCluster(folder)) return false;
            var agentFolder = Path.Combine(folder, CommonEnums.SettingFileType.WorkerAgent.ToString());
            if (!Directory.Exists(agentFolder)) return true;
            return Directory.GetFiles(agentFolder, "*.config").All(file =>
            {
                var host = AtomicSettingsFile.Read<WorkerAgentSetting>(file).HostName;
                return string.IsNullOrWhiteSpace(host) ||
                    string.Equals(host, Dns.GetHostName(),
                        StringComparison.OrdinalIgnoreCase);
            });
        }

        public static void RequireReady(GardetraSystemSettings settings)
        {
            // A null settings object or a null MappingExecutionSettings is reported as
            // SettingsUnavailable rather than a NullReferenceException.
            if (settings?.MappingExecutionSettings == null)
                throw ManagementKeyException.FromResource("SettingsUnavailable");
            settings.MappingExecutionSettings.RequireSystemId();

            // A protected, previously single-mode client must not auto-enter an existing cluster.
            var clientId = settings.MappingExecutionSettings.ClientId;
            if (ClientIdProtection.IsProtected(clientId) &&
                ClientIdProtection.GetMode(clientId)
                    == ManagementKeyMode.SystemManaged &&
                settings.WorkerBasicSetting != null &&
                IsCluster(settings.WorkerBasicSetting.ConfigFilePath))
                throw ManagementKeyException.FromResource("ClusterRequired");
        }

        public static void RequireLocalWorkersStopped()
        {
            RequireAgentsStopped(DataIntegratorUtils.LoadWorkerBasicSetting().ConfigFilePath);
        }

        /// <summary>
        /// Throws StopWorkers for the first agent that still looks alive. Agents with no status
        /// file, or with status Stopped, pass.
        /// </summary>
        public static void RequireAgentsStopped(string folder)
        {
            foreach (var setting in DataIntegratorUtils.ReadWorkerSettings<WorkerAgentSetting>(
                folder, CommonEnums.SettingFileType.WorkerAgent))
            {
                var statusPath = Path.Combine(DataIntegratorUtils.GetSettingFilePath(
                    CommonEnums.SettingFileType.WorkerAgentStatus, folder, false),
                    setting.WorkerAgentID + ".config");

                if (!File.Exists(statusPath)) continue;
                var status = AtomicSettingsFile.Read<WorkerAgentStatus>(statusPath);
                if (status.CurrentServiceAgentStatus ==
                    CommonEnums.ServiceAgentStatus.Stopped) continue;

                // FailoverThreshold minutes decide staleness, with 1 used for zero or negative
                // values. With a threshold of 5, LastActiveTime 4 minutes ago (240 s, not over 300
                // s) counts as running and throws. At 6 minutes ago (360 s) the agent is treated
                // as dead and skipped.
                int threshold = setting.FailoverThreshold > 0
                    ? setting.FailoverThreshold : 1;
                if ((DateTime.Now - status.LastActiveTime).TotalSeconds
                    > threshold * 60) continue;

                throw ManagementKeyException.FromResource("StopWorkers");
            }
        }

        public static ManagementKeyChange Prepare(GardetraWorkerBasicSetting basic,
            ManagementKeyMode mode, string oldCustomerKey = null,
            string newCustomerKey = null, bool registrationOnly = false)
        {
            // originalLocal stays as the pre-change snapshot for Commit, and basic becomes the
            // working copy, so the caller's object is never modified.
            var originalLocal = basic.Clone();
            basic = basic.Clone();
            var localPath = Path.Combine(basic.ConfigFilePath,
                "GardetraSystem.config");
            // The raw bytes are kept so Commit can detect any later change to the shared file byte
            // for byte.
            byte[] originalFile = File.Exists(localPath)
                ? File.ReadAllBytes(localPath) : null;
            GardetraSystemSettings settings;
            if (originalFile == null)
            {
                // A fresh shared file may be created only in a folder that has no .config files at
                // all.
                if (HasConfigurationFiles(basic.ConfigFilePath))
                    throw ManagementKeyException.FromResource(
                        "SystemSettingsMissingInFolder");
                settings = new GardetraSystemSettings();
                settings.MappingExecutionSettings.ClientId =
                    ClientIdProtection.Create(ClientIdProtection.GenerateCustomerKey(),
                        mode, basic, newCustomerKey, true);
            }
            else
            {
                // Deserializes from the snapshot bytes instead of reopening the file, so the
                // settings match exactly what Commit will compare. DTD processing is prohibited
                // and no XmlResolver is set.
                using (var stream = new MemoryStream(originalFile, false))
                using (var reader = XmlReader.Create(stream, new XmlReaderSettings
                {
                    DtdProcessing = DtdProcessing.Prohibit,
                    XmlResolver = null
                }))
                    settings = (GardetraSystemSettings)new XmlSerializer(typeof(GardetraSystemSettings))
                        .Deserialize(reader);
                if (settings.MappingExecutionSettings == null ||
                    settings.MappingExecutionSettings.ClientId == null)
                    throw ManagementKeyException.FromResource(
                        "ClientIdMissing");
                settings.MappingExecutionSettings.BindManagementKeys(basic);
                var clientId = settings.MappingExecutionSettings.ClientId;
                if (registrationOnly)
                {
                    // Only attaches newCustomerKey to the existing client id. Forcing the mode to
                    // CustomerManaged keeps the cluster check below from applying, and
                    // WritesSharedSettings ends up false on this path.
                    ClientIdProtection.RegisterCustomerKey(clientId, newCustomerKey, basic);
                    mode = ManagementKeyMode.CustomerManaged;
                }
                else
                {
                    bool wasProtected = ClientIdProtection.IsProtected(clientId);
                    string systemId;
                    // When the current id is protected and customer-managed, the system id is
                    // recovered through oldCustomerKey; otherwise it is read directly.
                    if (wasProtected && ClientIdProtection.GetMode(clientId)
                        == ManagementKeyMode.CustomerManaged)
                        systemId = ClientIdProtection.RegisterCustomerKey(clientId,
                            oldCustomerKey, basic);
                    else
                        systemId = settings.MappingExecutionSettings.RequireSystemId();
                    // The client id is rebuilt for every target except one case: it is already
                    // protected and system-managed and system-managed is asked for again, which
                    // leaves it as it is.
                    if (!(wasProtected && mode == ManagementKeyMode.SystemManaged &&
                        ClientIdProtection.GetMode(clientId) == mode))
                        settings.MappingExecutionSettings.ClientId =
                            ClientIdProtection.Create(systemId, mode, basic,
                                newCustomerKey, false);
                }
            }
            // System-managed mode is rejected in a cluster folder, whichever branch produced the
            // settings.
            if (mode == ManagementKeyMode.SystemManaged && IsCluster(basic.ConfigFilePath))
                throw ManagementKeyException.FromResource("ClusterRequired");
            settings.WorkerBasicSetting = basic;
            settings.MappingExecutionSettings.BindManagementKeys(basic);
            settings.MappingExecutionSettings.RequireSystemId();
            return new ManagementKeyChange
            {
                SystemSettings = settings,
                LocalSettings = basic,
                OriginalLocal = originalLocal,
                SharedPath = localPath,
                OriginalFile = originalFile,
                WritesSharedSettings = originalFile == null ||
                    !originalFile.SequenceEqual(
                        AtomicSettingsFile.Serialize(settings)) &&
                    !registrationOnly
            };
        }

        public static void Commit(ManagementKeyChange change, string localPath)
        {
            Commit(change, localPath, false);
        }

        /// <summary>
        /// Upgrades an unprotected single-node setup to system-managed mode. Settings come back
        /// unchanged when the client id is already protected or the folder fails
        /// CanMigrateAutomatically.
        /// </summary>
        public static GardetraSystemSettings MigrateLegacySingle(GardetraWorkerBasicSetting basic,
            string localPath)
        {
            var settings = ReadExisting(basic, localPath);
            basic = settings.WorkerBasicSetting;
            settings.MappingExecutionSettings.RequireSystemId();
            if (ClientIdProtection.IsProtected(settings.MappingExecutionSettings.ClientId) ||
                !CanMigrateAutomatically(basic.ConfigFilePath))
                return settings;
            var change = Prepare(basic, ManagementKeyMode.SystemManaged);
            Commit(change, localPath, true);
            return change.SystemSettings;
        }

        static void Commit(ManagementKeyChange change, string localPath,
            bool automaticLegacyMigration)
        {
            // Stopped agents are required only when an existing shared file is replaced. Automatic
            // migration skips this and relies on the re-verification below.
            if (change.OriginalFile != null && !automaticLegacyMigration)
                RequireAgentsStopped(change.LocalSettings.ConfigFilePath);
            var currentSystem = File.Exists(change.SharedPath)
                ? File.ReadAllBytes(change.SharedPath) : null;
            // The shared file must be in its Prepare-time state: both absent, or both present with
            // equal bytes. If another client created it after Prepare saw none, currentSystem is
            // non-null while OriginalFile is null, and the commit stops with
            // SharedSettingsChanged.
            if (currentSystem == null != (change.OriginalFile == null) ||
                currentSystem != null && !currentSystem.SequenceEqual(change.OriginalFile))
                throw ManagementKeyException.FromResource("SharedSettingsChanged");
            if (automaticLegacyMigration)
            {
                // Re-reads the shared settings with the pre-change local snapshot. It aborts if
                // the id became protected meanwhile, the prepared mode is not system-managed, the
                // system id differs, or the folder no longer qualifies.
                var latest = ReadExisting(change.OriginalLocal);
                if (ClientIdProtection.IsProtected(latest.MappingExecutionSettings.ClientId) ||
                    ClientIdProtection.GetMode(change.SystemSettings.MappingExecutionSettings.ClientId)
                        != ManagementKeyMode.SystemManaged ||
                    latest.MappingExecutionSettings.RequireSystemId() !=
                        change.SystemSettings.MappingExecutionSettings.RequireSystemId() ||
                    !CanMigrateAutomatically(change.LocalSettings.ConfigFilePath))
                    throw ManagementKeyException.FromResource("AutomaticMigrationUnavailable");
            }
            var currentLocal = File.Exists(localPath) ? File.ReadAllBytes(localPath) : null;
            // Local edits are checked only when a local file exists and the snapshot has a set
            // LastUpdateTime. Then the timestamp and all three key arrays must match the snapshot.
            if (currentLocal != null && change.OriginalLocal.LastUpdateTime != default(DateTime))
            {
                var latestLocal = AtomicSettingsFile.Read<GardetraWorkerBasicSetting>(localPath);
                if (latestLocal.LastUpdateTime != change.OriginalLocal.LastUpdateTime ||
                    !AtomicSettingsFile.SameBytes(latestLocal.ProtectedSystemManagementKey,
                        change.OriginalLocal.ProtectedSystemManagementKey) ||
                    !AtomicSettingsFile.SameBytes(latestLocal.ProtectedCustomerManagementKey,
                        change.OriginalLocal.ProtectedCustomerManagementKey) ||
                    !AtomicSettingsFile.SameBytes(latestLocal.PreviousCustomerManagementKey,
                        change.OriginalLocal.PreviousCustomerManagementKey))
                    throw ManagementKeyException.FromResource(
                        "LocalSettingsChangedAfterVerification");
            }
            // Local settings are written before shared ones. If either write throws and a local
            // file existed before, its earlier bytes are put back and the exception is rethrown.
            bool localWritten = false;
            try
            {
                change.SystemSettings.MappingExecutionSettings.RequireSystemId();
                change.LocalSettings.LastUpdateTime = DateTime.Now;
                AtomicSettingsFile.WriteBytes(localPath,
                    AtomicSettingsFile.Serialize(change.LocalSettings), true);
                if (change.WritesSharedSettings)
                {
                    change.SystemSettings.LastUpdateTime = DateTime.Now;
                    AtomicSettingsFile.WriteBytes(change.SharedPath,
                        AtomicSettingsFile.Serialize(change.SystemSettings), false);
                }
                localWritten = true;
            }
            catch
            {
                if (!localWritten && currentLocal != null)
                    AtomicSettingsFile.WriteBytes(localPath, currentLocal, true);
                throw;
            }
            if (change.WritesSharedSettings)
            {
                try
                {
                    // This runs only after both files are saved, so IO and access errors here only
                    // log a warning. Any other exception type still propagates.
                    DataIntegratorUtils.UpdateConfigVersionForSystemSettingFile(
                        change.SharedPath, change.SystemSettings.LastUpdateTime,
                        change.LocalSettings.GetWorkerAgentID());
                }
                catch (IOException)
                {
                    DataIntegratorUtils.log.Warn(
                        "Management-key settings were saved; configuration-version notification failed. Restart all clients.");
                }
                catch (UnauthorizedAccessException)
                {
                    DataIntegratorUtils.log.Warn(
                        "Management-key settings were saved; restart all clients to reload them.");
                }
            }
        }
        /// <summary>
        /// Sets up system-managed keys through the normal Prepare and Commit path, including its
        /// agent and change checks.
        /// </summary>
        public static GardetraSystemSettings InitializeNew(GardetraWorkerBasicSetting basic,
            string localPath)
        {
            var change = Prepare(basic, ManagementKeyMode.SystemManaged);
            Commit(change, localPath);
            return change.SystemSettings;
        }
    }
}
