/*
 * Collects shared helpers for a data integration tool: it locates and reads a settings folder that
 * keeps one subfolder per setting type plus runtime files under Runtime, and it records each
 * settings change in a version file there. GetSettingFilePath and GetSettingFileName build the
 * paths that the loaders use, and the loaders either fail on an unreadable file or skip it. Other
 * groups build file, cloud object and table names, filter and sort file lists, clean logs, fill
 * and send mail templates, check watermarks, classify database types, convert times and look up
 * license edition limits. The class is static, and its only shared state is the log4net logger.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Common.TreeNode;
using DataIntegratorCommon.Setting;
using DataIntegratorStudio.Common;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using static DataIntegratorCommon.Common.CommonEnums;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// 共通ユーティリティ: 設定ファイルの読み書き、パス・ファイル名、ログ、メール、文字列、時刻。
    /// 設定フォルダー(ConfigFilePath)の構成:
    ///   GardetraSystem.config
    ///   &lt;SettingFileType名&gt;/&lt;ID&gt;.config  (Connection, Mapping, Schedule, MailTemplate, WorkerAgent, ...)
    ///   Runtime/GardetraConfigVersion.config  (CLI の CliStore.Commit と同じ場所)
    ///   Runtime/WorkerAgentStatus/&lt;ID&gt;.config  (稼働状態。CLI の worker status と同じ場所)
    /// </summary>
    public static class DataIntegratorUtils
    {
        /// <summary>
        /// システムログ (log4net のロガー名 "system")
        /// </summary>
        public static readonly ILog log = LogManager.GetLogger(CommonConsts.Log4NetNameSystem);

        /// <summary>
        /// ライセンスファイル名 (ローカル設定ファイルと同じフォルダー)
        /// </summary>
        private const string LicenseFileName = "gardetra.lic";

        /// <summary>
        /// 設定バージョンファイルを置くサブフォルダー (CLI と共通)
        /// </summary>
        private const string RuntimeFolderName = "Runtime";

        #region 設定ファイル

        /// <summary>
        /// ローカル設定ファイル(GardetraWorkerBasic.config)のパス。CLI の CliContext と同じ既定値。
        /// </summary>
        public static string GetWorkerBasicSettingFileName()
        {
            // Rooted in CommonApplicationData, so every user on the machine resolves the same
            // local settings path.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "IxreRen", "Gardetra", CommonConsts.WorkerAgentSettingFileName);
        }

        /// <summary>
        /// ライセンスファイルのパス (ローカル設定ファイルと同じフォルダーの gardetra.lic)
        /// </summary>
        public static string GetLicenseFileName()
        {
            // The license file sits beside the local settings file, so both follow the folder
            // returned by GetWorkerBasicSettingFileName.
            return Path.Combine(Path.GetDirectoryName(GetWorkerBasicSettingFileName()), LicenseFileName);
        }

        /// <summary>
        /// システム設定ファイル(GardetraSystem.config)のパス
        /// </summary>
        public static string GetSystemSettingFileName(string configFolder)
        {
            return Path.Combine(configFolder, CommonConsts.SystemSettingFileName);
        }

        /// <summary>
        /// 設定種別ごとのフォルダー (&lt;設定フォルダー&gt;/&lt;SettingFileType名&gt;)
        /// </summary>
        public static string GetSettingFilePath(SettingFileType settingFileType, string configFolder, bool createIfNotExists)
        {
            // 稼働状態 (WorkerAgentStatus) は実行時のファイルなので Runtime/ の下 (CLI の worker status が読む場所)
            string folder = settingFileType == SettingFileType.WorkerAgentStatus
                ? Path.Combine(configFolder, RuntimeFolderName, settingFileType.ToString())
                : Path.Combine(configFolder, settingFileType.ToString());
            // With createIfNotExists false the path is only computed, which GetSettingFileName and
            // GetSettingFiles rely on to look up files without creating folders. Example: type
            // Mapping gives <folder>/Mapping, while WorkerAgentStatus gives
            // <folder>/Runtime/WorkerAgentStatus.
            if (createIfNotExists && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            return folder;
        }

        /// <summary>
        /// 設定ファイルのパス (&lt;設定フォルダー&gt;/&lt;SettingFileType名&gt;/&lt;ID&gt;.config)
        /// </summary>
        public static string GetSettingFileName(string configFolder, SettingFileType settingFileType, string id)
        {
            // Example: folder C:\cfg, type Mapping and id M1 give C:\cfg\Mapping\M1 followed by
            // ConfigFileNameExt; the id is appended unchanged, so it has to be a valid file name.
            return Path.Combine(GetSettingFilePath(settingFileType, configFolder, false), id + CommonConsts.ConfigFileNameExt);
        }

        /// <summary>
        /// ローカル設定ファイルを既定の場所から読み込む
        /// </summary>
        public static GardetraWorkerBasicSetting LoadWorkerBasicSetting()
        {
            return LoadWorkerBasicSetting(GetWorkerBasicSettingFileName());
        }

        /// <summary>
        /// ローカル設定ファイルを読み込む。ファイルが無い場合は FileNotFoundException。
        /// </summary>
        public static GardetraWorkerBasicSetting LoadWorkerBasicSetting(string localSettingsPath)
        {
            // The file is checked first, so a missing file raises FileNotFoundException naming the
            // path instead of whatever AtomicSettingsFile.Read would raise.
            if (!File.Exists(localSettingsPath))
            {
                throw new FileNotFoundException("Local settings file not found: " + localSettingsPath, localSettingsPath);
            }
            return AtomicSettingsFile.Read<GardetraWorkerBasicSetting>(localSettingsPath);
        }

        /// <summary>
        /// Studio 用。読み方は LoadWorkerBasicSetting と同じで、失敗(ファイル無し等)は
        /// Studio の復旧画面が受ける IOException/InvalidOperationException として返る。
        /// </summary>
        public static GardetraWorkerBasicSetting LoadWorkerBasicSettingForStudio(string localSettingsPath)
        {
            // This shares the code path of LoadWorkerBasicSetting, so any change to the errors
            // thrown there also changes what the Studio receives.
            return LoadWorkerBasicSetting(localSettingsPath);
        }

        /// <summary>
        /// システム設定を読み込み、既定のローカル設定ファイルの管理キーを結び付ける
        /// </summary>
        public static GardetraSystemSettings LoadSystemSetting(GardetraWorkerBasicSetting basic)
        {
            return LoadSystemSetting(basic, GetWorkerBasicSettingFileName());
        }

        /// <summary>
        /// 設定フォルダーの GardetraSystem.config を読み込み、管理キーを結び付ける。
        /// 読むだけで、鍵の作成や移行の書き込みはしない (サービス・CLI 用)。
        /// </summary>
        public static GardetraSystemSettings LoadSystemSetting(GardetraWorkerBasicSetting basic, string localSettingsPath)
        {
            // This only reads; LoadSystemSettingForStudio is the variant that migrates and creates
            // keys.
            return ManagementKeySettings.ReadExisting(basic, localSettingsPath);
        }

        /// <summary>
        /// Studio 用。単独構成の旧形式 ClientId を管理キー方式へ移行し、このマシンの
        /// システム管理キーが無ければ作成してローカル設定に保存する。
        /// </summary>
        public static GardetraSystemSettings LoadSystemSettingForStudio(GardetraWorkerBasicSetting basic, string localSettingsPath)
        {
            // Migration runs before EnsureSystemManagementKey so the key check sees the migrated
            // settings; both calls are given localSettingsPath, the file that a new key is saved
            // to.
            GardetraSystemSettings settings = ManagementKeySettings.MigrateLegacySingle(basic, localSettingsPath);
            ManagementKeySettings.EnsureSystemManagementKey(settings, localSettingsPath);
            return settings;
        }

        /// <summary>
        /// 設定フォルダー内の 1 種別の設定をすべて読み込む (ファイル名の順、Ordinal)。
        /// 読めないファイルがあれば例外 (管理キー変更前の稼働確認など、見落としが許されない用途)。
        /// </summary>
        public static IEnumerable<T> ReadWorkerSettings<T>(string configFolder, SettingFileType settingFileType)
        {
            // ToList runs every read now, so an unreadable file throws from this call rather than
            // later while the caller enumerates.
            return GetSettingFiles(configFolder, settingFileType).Select(file => AtomicSettingsFile.Read<T>(file)).ToList();
        }

        /// <summary>
        /// Load…SettingList 共通。読めないファイルは GardetraSettings.LoadFromXml がログに残して飛ばす。
        /// </summary>
        private static List<T> LoadSettingList<T>(string configFolder, SettingFileType settingFileType) where T : GardetraSettings
        {
            // Files that LoadFromXml cannot turn into T come back null and are dropped by the
            // Where, so the list can be shorter than the number of files in the folder.
            return GetSettingFiles(configFolder, settingFileType)
                .Select(file => GardetraSettings.LoadFromXml(file, typeof(T)) as T)
                .Where(setting => setting != null)
                .ToList();
        }

        private static IEnumerable<string> GetSettingFiles(string configFolder, SettingFileType settingFileType)
        {
            string folder = GetSettingFilePath(settingFileType, configFolder, false);
            // A missing type folder means no settings of that type, so the loaders return an empty
            // list instead of throwing.
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            // The ordinal sort makes the read order depend only on the file names, not on culture
            // or on the order the file system lists them; for example, B.config comes before
            // a.config because uppercase letters have lower code points.
            return Directory.GetFiles(folder, "*" + CommonConsts.ConfigFileNameExt).OrderBy(f => f, StringComparer.Ordinal);
        }

        public static List<ConnectionTaskSetting> LoadConnectionSettingList(string configFolder)
        {
            return LoadSettingList<ConnectionTaskSetting>(configFolder, SettingFileType.Connection);
        }

        public static List<TableMappingSetting> LoadMappingSettingList(string configFolder)
        {
            return LoadSettingList<TableMappingSetting>(configFolder, SettingFileType.Mapping);
        }

        public static List<ScheduleSetting> LoadScheduleSettingList(string configFolder)
        {
            return LoadSettingList<ScheduleSetting>(configFolder, SettingFileType.Schedule);
        }

        public static List<MailTemplateSetting> LoadMailTemplateSettingList(string configFolder)
        {
            return LoadSettingList<MailTemplateSetting>(configFolder, SettingFileType.MailTemplate);
        }

        public static List<GroupSetting> LoadGroupSettingList(string configFolder)
        {
            return LoadSettingList<GroupSetting>(configFolder, SettingFileType.Group);
        }

        public static List<WorkerAgentSetting> LoadWorkerAgentSettingList(string configFolder)
        {
            return LoadSettingList<WorkerAgentSetting>(configFolder, SettingFileType.WorkerAgent);
        }

        public static List<WorkerAgentStatus> LoadWorkerAgentStatusList(string configFolder)
        {
            // Status files are read from Runtime/WorkerAgentStatus, because GetSettingFilePath
            // redirects this type there.
            return LoadSettingList<WorkerAgentStatus>(configFolder, SettingFileType.WorkerAgentStatus);
        }

        public static bool FindConnectionSettingByID(List<ConnectionTaskSetting> list, string id, ref ConnectionTaskSetting setting)
        {
            // IDs and names are compared with ==, so matching is ordinal and case-sensitive, and
            // when a value repeats the first element in list order wins.
            return Find(list, x => x.ConnectionID == id, ref setting);
        }

        public static bool FindTableMappingSettingByID(List<TableMappingSetting> list, string id, ref TableMappingSetting setting)
        {
            return Find(list, x => x.MappingID == id, ref setting);
        }

        public static bool FindTableMappingSettingByName(List<TableMappingSetting> list, string name, ref TableMappingSetting setting)
        {
            return Find(list, x => x.MappingName == name, ref setting);
        }

        public static bool FindScheduleSettingByID(List<ScheduleSetting> list, string id, ref ScheduleSetting setting)
        {
            return Find(list, x => x.ScheduleID == id, ref setting);
        }

        public static bool FindWorkerAgentSettingByID(List<WorkerAgentSetting> list, string id, ref WorkerAgentSetting setting)
        {
            return Find(list, x => x.WorkerAgentID == id, ref setting);
        }

        public static bool FindMailTemplateSettingByID(List<MailTemplateSetting> list, string id, ref MailTemplateSetting setting)
        {
            return Find(list, x => x.MailTemplateId == id, ref setting);
        }

        /// <summary>
        /// 見つかった場合だけ setting に一覧の要素そのものを入れて true。見つからない場合は setting を変えない。
        /// </summary>
        private static bool Find<T>(List<T> list, Func<T, bool> match, ref T setting) where T : class
        {
            // A null list gives false and null elements are skipped; the search stops at the first
            // element that the predicate accepts.
            T found = list?.FirstOrDefault(x => x != null && match(x));
            if (found == null)
            {
                return false;
            }
            // setting receives the list's own element rather than a new object, so changes made
            // through it show up in the list entry.
            setting = found;
            return true;
        }

        /// <summary>
        /// 設定ファイルの更新を設定バージョンファイルに記録する。
        /// 状態・指示・ウォーターマークのような実行時のファイルは設定ではないので記録しない。
        /// </summary>
        public static void UpdateConfigVersionForSettingFile(string xmlFileName, Type classType, DateTime lastUpdateTime, string updateAgentID)
        {
            // The runtime types listed here return without writing a version; the version record's
            // own type is among them.
            if (classType == typeof(UpdateConfigVersionSetting) || classType == typeof(WorkerAgentStatus)
                || classType == typeof(WorkerAgentInstruction) || classType == typeof(Watermark))
            {
                return;
            }
            // <設定フォルダー>/<種別>/<ID>.config の 2 階層上が設定フォルダー
            string configFolder = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetFullPath(xmlFileName)));
            WriteConfigVersion(configFolder, lastUpdateTime, updateAgentID);
        }

        /// <summary>
        /// システム設定ファイル(&lt;設定フォルダー&gt;/GardetraSystem.config)の更新を記録する
        /// </summary>
        public static void UpdateConfigVersionForSystemSettingFile(string xmlFileName, DateTime lastUpdateTime, string updateAgentID)
        {
            // The system settings file sits directly in the settings folder, so one
            // GetDirectoryName step reaches that folder.
            WriteConfigVersion(Path.GetDirectoryName(Path.GetFullPath(xmlFileName)), lastUpdateTime, updateAgentID);
        }

        private static void WriteConfigVersion(string configFolder, DateTime lastUpdateTime, string updateAgentID)
        {
            string path = Path.Combine(configFolder, RuntimeFolderName, CommonConsts.ConfigVersionFileName);
            // Each write gets a fresh GUID in N format (32 hex digits), so two updates with the
            // same LastUpdateTime still have different VersionId values; a null agent ID is stored
            // as empty.
            UpdateConfigVersionSetting version = new UpdateConfigVersionSetting
            {
                LastUpdateTime = lastUpdateTime,
                VersionId = Guid.NewGuid().ToString("N"),
                UpdateAgentId = updateAgentID ?? string.Empty
            };
            // The record is written under <cfg>/Runtime with the ConfigVersionFileName name.
            version.WriteToXml(path, typeof(UpdateConfigVersionSetting), updateAgentID);
        }

        /// <summary>
        /// 2 つの設定フォルダーが同じか (フルパス、末尾の区切り無視、大文字小文字無視)
        /// </summary>
        public static bool SameConfigFolder(string folder1, string folder2)
        {
            // Blank means null, empty or whitespace: two blank values count as the same folder,
            // and a blank value and a path never do.
            if (string.IsNullOrWhiteSpace(folder1) || string.IsNullOrWhiteSpace(folder2))
            {
                return string.IsNullOrWhiteSpace(folder1) && string.IsNullOrWhiteSpace(folder2);
            }
            // Example: C:\cfg\ and c:\CFG both normalize to the same full path without a trailing
            // separator, and they match because case is ignored.
            return string.Equals(NormalizeFolder(folder1), NormalizeFolder(folder2), StringComparison.OrdinalIgnoreCase);
        }

        private static string NormalizeFolder(string folder)
        {
            string full = Path.GetFullPath(folder);
            // Trailing separators are cut, except where a root would lose its only separator: "/"
            // trims to "" and "C:\" trims to "C:", and in those two cases the full path is
            // returned.
            string trimmed = full.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // ルート("/" や "C:\")は区切りを残す
            return trimmed.Length == 0 || trimmed.EndsWith(":") ? full : trimmed;
        }

        /// <summary>
        /// ファイルのあるフォルダーを作成する
        /// </summary>
        public static void CreateDirectoryOfFile(string fileName)
        {
            // GetFullPath resolves a bare file name against the current directory, so there is
            // still a directory to create.
            string dir = Path.GetDirectoryName(Path.GetFullPath(fileName));
            // GetDirectoryName gives null for a root path, which this check skips; CreateDirectory
            // also creates any missing parent folders.
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// フォルダーの中身(ファイルとサブフォルダー)をすべて削除する。フォルダー自体は残す。
        /// </summary>
        public static void DeleteAllFilesAndDirs(string folder)
        {
            // Null, empty or missing folders return without error, so callers need not check
            // first.
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return;
            }
            DirectoryInfo di = new DirectoryInfo(folder);
            foreach (FileInfo file in di.GetFiles())
            {
                // Setting the attributes to Normal clears read-only, which would otherwise make
                // Delete throw UnauthorizedAccessException.
                file.Attributes = FileAttributes.Normal;
                file.Delete();
            }
            foreach (DirectoryInfo dir in di.GetDirectories())
            {
                // The recursive call first clears read-only files inside the subfolder, and only
                // then does Delete(true) remove the emptied tree.
                DeleteAllFilesAndDirs(dir.FullName);
                dir.Delete(true);
            }
        }

        /// <summary>
        /// ZIP ファイルをフォルダーへ展開する。overwrite が false なら既存ファイルは残す。
        /// フォルダー外を指すエントリは展開しない。
        /// </summary>
        public static void ExtractZipFile(string zipFileName, string destFolder, bool overwrite)
        {
            // The root is made absolute and created before any entry is read, so the folder exists
            // even for an archive with no entries.
            string root = Path.GetFullPath(destFolder);
            Directory.CreateDirectory(root);
            // The trailing separator makes the prefix test exact; without it, C:\out would also
            // accept C:\output\x.
            string rootWithSep = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipArchive archive = ZipFile.OpenRead(zipFileName))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    // Both kinds of slash in entry names become the local separator, and
                    // GetFullPath resolves any ".." parts before the check. Example: "../x.txt"
                    // resolves to the parent of root and fails the test.
                    string target = Path.GetFullPath(Path.Combine(root, entry.FullName.Replace('\\', '/').Replace('/', Path.DirectorySeparatorChar)));
                    if (!target.StartsWith(rootWithSep, StringComparison.OrdinalIgnoreCase))
                    {
                        // Throwing stops the whole extraction, and entries already written stay on
                        // disk.
                        throw new IOException("Zip entry is outside the target folder: " + entry.FullName);
                    }
                    // An entry with an empty Name is a directory entry, so only its folder is
                    // created.
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    // When overwrite is false, an existing file is left untouched and the entry is
                    // skipped.
                    if (File.Exists(target) && !overwrite)
                    {
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    // Parent folders are created for nested entries; true is passed because the
                    // existing-file case was already settled above.
                    entry.ExtractToFile(target, true);
                }
            }
        }

        /// <summary>
        /// XML 文字列を指定の型へ逆シリアル化する (ObjectToString の逆)
        /// </summary>
        public static object DeserializeObject(Type type, string xml)
        {
            // DTDs are prohibited and no resolver is set, so input that contains a DOCTYPE fails
            // to read instead of loading outside content.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (StringReader sr = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(sr, settings))
            {
                // The XML has to match what XmlSerializer writes for the given type, which is the
                // form that ObjectToString produces.
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// オブジェクトを XmlSerializer で XML 文字列にする (ログ表示・比較用)。
        /// XML にできない型は JSON、それも無理なら型名。
        /// </summary>
        public static string ObjectToString(object obj)
        {
            if (obj == null)
            {
                // null gives an empty string, not the text "null".
                return string.Empty;
            }
            try
            {
                // Types that XmlSerializer cannot handle throw here or in Serialize, and the catch
                // below then tries JSON.
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
                {
                    using (XmlWriter writer = XmlWriter.Create(sw, new XmlWriterSettings { Indent = true }))
                    {
                        serializer.Serialize(writer, obj);
                    }
                    // The inner writer has been disposed by this point, so all of its buffered
                    // output is already in sw.
                    return sw.ToString();
                }
            }
            catch (Exception)
            {
                try
                {
                    // Reference loops are skipped instead of failing, so object graphs that point
                    // back to themselves still produce JSON.
                    return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                catch (Exception)
                {
                    // When both serializers fail, the type's full name is returned, so the caller
                    // still gets text.
                    return obj.GetType().FullName;
                }
            }
        }

        #endregion

        #region ログ・メール・ウォーターマーク

        /// <summary>
        /// ログ種別ごとのフォルダー (&lt;LogFileRootPath&gt;/&lt;GardetraLogType名&gt;)。無ければ作成する。
        /// </summary>
        public static string GetLogRootPath(GardetraSystemSettings systemSetting, GardetraLogType logType)
        {
            // A missing system setting, a missing basic setting and a blank LogFileRootPath all
            // fall back to LogDefaultRootPath.
            string root = systemSetting?.WorkerBasicSetting?.LogFileRootPath;
            if (string.IsNullOrWhiteSpace(root))
            {
                root = CommonConsts.LogDefaultRootPath;
            }
            // Example: root D:\logs and log type X give D:\logs\X, one folder per enum member
            // name.
            string folder = Path.Combine(root, logType.ToString());
            try
            {
                Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                // A folder that cannot be created is only logged and its path is still returned,
                // so a later write there can fail.
                log.Warn("Log folder could not be created: " + folder, ex);
            }
            return folder;
        }

        /// <summary>
        /// フォルダー配下(サブフォルダー含む)で、更新日時が保持日数より古いファイルを削除し、空になったフォルダーも削除する。
        /// 保持日数が 0 以下なら何もしない。
        /// </summary>
        public static void ClearOldLogs(string logFolder, int keepDays, string searchPattern)
        {
            try
            {
                // A keepDays of zero or less turns cleanup off; the outer catch logs any other
                // failure, so this method does not throw to its caller.
                if (keepDays <= 0 || string.IsNullOrEmpty(logFolder) || !Directory.Exists(logFolder))
                {
                    return;
                }
                // Example: keepDays 7 removes files last written more than seven days before now,
                // in local time.
                DateTime limit = DateTime.Now.AddDays(-keepDays);
                // A null or empty pattern means every file, and AllDirectories searches the whole
                // tree.
                foreach (string file in Directory.GetFiles(logFolder, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, SearchOption.AllDirectories))
                {
                    try
                    {
                        if (File.GetLastWriteTime(file) < limit)
                        {
                            // Each file has its own try, so one locked file is logged and the
                            // remaining files are still processed.
                            File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn("Old log could not be deleted: " + file, ex);
                    }
                }
                // 深いフォルダーから空のものを削除する (ルートは残す)
                foreach (string dir in Directory.GetDirectories(logFolder, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length))
                {
                    try
                    {
                        // Because longer paths come first, a parent whose only child folder was
                        // just deleted is found empty here and is removed in the same pass.
                        if (!Directory.EnumerateFileSystemEntries(dir).Any())
                        {
                            Directory.Delete(dir);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn("Empty log folder could not be deleted: " + dir, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("ClearOldLogs: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// メール件名・本文の差し込み項目 {パラメーター名} (例: {MappingName}, {ErrorMessage}) を値に置き換える。
        /// {DateTime} は指定が無ければ現在日時。
        /// </summary>
        public static void MakeMailMessage(GardetraSystemSettings systemSetting, ref string mailSubject, ref string mailBody, Dictionary<MailMessageParameter, string> parameters)
        {
            // The caller's dictionary is copied, so the DateTime entry added below does not change
            // it.
            Dictionary<MailMessageParameter, string> values = parameters != null
                ? new Dictionary<MailMessageParameter, string>(parameters)
                : new Dictionary<MailMessageParameter, string>();
            if (!values.ContainsKey(MailMessageParameter.DateTime))
            {
                // Invariant culture keeps "/" as the date separator in the format whatever the
                // current locale is.
                values[MailMessageParameter.DateTime] = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            foreach (KeyValuePair<MailMessageParameter, string> pair in values)
            {
                // Each token is the enum member name in braces, so MappingName gives
                // {MappingName}; Replace is ordinal and case-sensitive, so {mappingname} is left
                // as it is.
                string token = "{" + pair.Key.ToString() + "}";
                // A null value removes the token instead of leaving it in the text.
                string value = pair.Value ?? string.Empty;
                // A null subject or body stays null.
                if (mailSubject != null)
                {
                    mailSubject = mailSubject.Replace(token, value);
                }
                if (mailBody != null)
                {
                    mailBody = mailBody.Replace(token, value);
                }
            }
        }

        /// <summary>
        /// システム通知メール。レベルを対象とするメールテンプレートごとに、システム設定の SMTP サーバーで送る。
        /// 失敗はログに残し、例外は投げない。
        /// </summary>
        public static void SendSystemMail(GardetraSystemSettings systemSetting, string message, string errorMessage, SystemMailLevel level,
            string workerAgentName, string scheduleName, string mappingName, List<MailTemplateSetting> mailTemplateSettings)
        {
            try
            {
                // Without an SMTP host the message is only logged at Info level, and no template
                // is looked at.
                if (systemSetting?.SmtpServer == null || string.IsNullOrWhiteSpace(systemSetting.SmtpServer.SmtpHost))
                {
                    log.Info("System mail skipped: no SMTP server. " + message + " " + errorMessage);
                    return;
                }
                if (mailTemplateSettings == null)
                {
                    return;
                }
                foreach (MailTemplateSetting template in mailTemplateSettings)
                {
                    if (template == null || template.MailMessage == null)
                    {
                        continue;
                    }
                    // Info and Warn each check their own flag; any other level uses IsErrorTarget.
                    bool target = level == SystemMailLevel.Info ? template.IsInfoTarget
                        : level == SystemMailLevel.Warn ? template.IsWarningTarget
                        : template.IsErrorTarget;
                    if (!target)
                    {
                        continue;
                    }
                    // The filled subject and body are set on the object returned by Clone, not on
                    // template.MailMessage.
                    MailMessageInfo mail = template.MailMessage.Clone();
                    string subject = mail.MailSubject;
                    string body = mail.MailBody;
                    MakeMailMessage(systemSetting, ref subject, ref body, new Dictionary<MailMessageParameter, string>
                    {
                        { MailMessageParameter.WorkerAgentName, workerAgentName },
                        { MailMessageParameter.SchedulerName, scheduleName },
                        { MailMessageParameter.MappingName, mappingName },
                        { MailMessageParameter.Message, message },
                        { MailMessageParameter.ErrorMessage, errorMessage },
                    });
                    mail.MailSubject = subject;
                    mail.MailBody = body;
                    string errMsg = string.Empty;
                    // A failed send is logged with the template name and the loop moves on to the
                    // next template; an exception instead ends the loop and is logged by the catch
                    // below.
                    if (!MailUtils.SendMail(systemSetting, mail, false, ref errMsg))
                    {
                        log.Error("System mail could not be sent (" + template.MailTemplateName + "): " + errMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error("SendSystemMail: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// マッピングの前回ウォーターマーク (&lt;設定フォルダー&gt;/Watermark/&lt;MappingID&gt;.config)。無ければ null。
        /// </summary>
        public static Watermark LoadWatermark(string configFolder, string mappingId)
        {
            // Watermarks are stored like settings, one file per mapping ID in the Watermark type
            // folder.
            string path = GetSettingFileName(configFolder, SettingFileType.Watermark, mappingId);
            return GardetraSettings.LoadFromXml(path, typeof(Watermark)) as Watermark;
        }

        /// <summary>
        /// ウォーターマークを保存する
        /// </summary>
        public static void WriteWatermark(string configFolder, string mappingId, Watermark watermark)
        {
            // A null watermark writes nothing, so any watermark saved earlier stays in place.
            if (watermark == null)
            {
                return;
            }
            string path = GetSettingFileName(configFolder, SettingFileType.Watermark, mappingId);
            watermark.WriteToXml(path, typeof(Watermark), string.Empty);
        }

        /// <summary>
        /// 保存されたウォーターマークが今のマッピング(ID、接続、スキーマ、テーブル、増分キー列、記録があればタイムゾーン)に
        /// 対するものか。Web API のウォーターマークは WebApiWatermarkHelper が扱うので対象外。
        /// </summary>
        public static bool IsWatermarkValidForMapping(Watermark watermark, TableMappingSetting mapping)
        {
            if (watermark == null || mapping == null)
            {
                return false;
            }
            // A watermark whose SourceKind equals WebApiWatermarkHelper.SourceKind is rejected
            // here, whatever its other fields hold.
            if (watermark.SourceKind == WebApiWatermarkHelper.SourceKind)
            {
                return false;
            }
            // IDs are compared ordinally and schema, table and column names ignore case; SameText
            // treats null and empty as equal, so an unset schema on both sides still matches.
            return SameText(watermark.MappingID, mapping.MappingID, StringComparison.Ordinal)
                && SameText(watermark.ConnectionID, mapping.ConnectionIDFrom, StringComparison.Ordinal)
                && SameText(watermark.SchemaName, mapping.SchemaNameFrom, StringComparison.OrdinalIgnoreCase)
                && SameText(watermark.TableName, mapping.TableNameFrom, StringComparison.OrdinalIgnoreCase)
                && SameText(watermark.ColumnName, mapping.TableIncrementalKeyFrom, StringComparison.OrdinalIgnoreCase)
                // タイムゾーンは記録されている場合だけ比べる
                && (string.IsNullOrEmpty(watermark.TimeZoneId)
                    || SameText(watermark.TimeZoneId, mapping.TimeZoneIdTableIncrementalKeyFrom, StringComparison.OrdinalIgnoreCase));
        }

        private static bool SameText(string a, string b, StringComparison comparison)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, comparison);
        }

        #endregion

        #region 種別

        /// <summary>
        /// ファイル型 (CSV / Excel / JSON / XML)
        /// </summary>
        public static bool IsDatabaseTypeFile(DatabaseType dbType)
        {
            return dbType == DatabaseType.CSV || dbType == DatabaseType.Excel
                || dbType == DatabaseType.JSON || dbType == DatabaseType.XML;
        }

        /// <summary>
        /// リレーショナルデータベース
        /// </summary>
        public static bool IsDatabaseTypeRDB(DatabaseType dbType)
        {
            // ODBC counts as relational here, even though QuoteSchemaTableColumnName leaves ODBC
            // names unquoted.
            return dbType == DatabaseType.Oracle || dbType == DatabaseType.SQLServer
                || dbType == DatabaseType.PostgreSQL || dbType == DatabaseType.MySQL
                || dbType == DatabaseType.DB2 || dbType == DatabaseType.ODBC;
        }

        public static bool IsDatabaseTypeSaaS(DatabaseType dbType)
        {
            return dbType == DatabaseType.Salesforce;
        }

        public static bool IsDatabaseTypeOdata(DatabaseType dbType)
        {
            return dbType == DatabaseType.OData;
        }

        /// <summary>
        /// 接続種別そのものが Web API (OData) か
        /// </summary>
        public static bool IsDatabaseFileWebAPI(DatabaseType dbType)
        {
            return dbType == DatabaseType.OData;
        }

        /// <summary>
        /// ファイル型の既定拡張子 (ドット無し)
        /// </summary>
        public static string GetDefaultExt(DatabaseType dbType)
        {
            switch (dbType)
            {
                case DatabaseType.CSV: return "csv";
                case DatabaseType.Excel: return "xlsx";
                case DatabaseType.JSON: return "json";
                case DatabaseType.XML: return "xml";
                // OData gets the json extension like JSON does, and every type not listed gets
                // txt.
                case DatabaseType.OData: return "json";
                default: return "txt";
            }
        }

        /// <summary>
        /// 1 つの SQL 文に渡せるパラメーター数の上限 (SQL Server は 2100 未満)
        /// </summary>
        public static int GetMaxParameterCount(DatabaseType dbType, DataSourceProductName productName)
        {
            // SQL Server is recognized by either the connection type or the product name, so an
            // ODBC connection whose product is SQL Server also gets 2000; this test runs before
            // the BigQuery and per-type checks.
            if (dbType == DatabaseType.SQLServer || productName == DataSourceProductName.SQLServer || productName == DataSourceProductName.Synapse)
            {
                return 2000;
            }
            if (productName == DataSourceProductName.BigQuery)
            {
                return 10000;
            }
            // Only when neither product rule matched does the connection type decide, with 1000
            // for every type not named.
            switch (dbType)
            {
                case DatabaseType.Oracle:
                case DatabaseType.PostgreSQL:
                case DatabaseType.MySQL:
                    return 30000;
                default:
                    return 1000;
            }
        }

        #endregion

        #region 名前・パス

        /// <summary>
        /// クラウドストレージのフォルダー名を "folder/sub/" の形にする (ルートは "")
        /// </summary>
        public static string GetCloudStorageFolderName(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
            {
                return string.Empty;
            }
            // Example: " \data\in\ " becomes "data/in/": backslashes turn into "/", outer spaces
            // and slashes are trimmed, and one "/" is appended; input made only of slashes gives
            // "".
            string folder = folderName.Replace('\\', '/').Trim().Trim('/');
            return folder.Length == 0 ? string.Empty : folder + "/";
        }

        /// <summary>
        /// クラウドストレージのオブジェクト名。一覧から得た名前のように既にフォルダーで始まる場合はそのまま。
        /// </summary>
        public static string GetCloudStorageFileFullName(string folderName, string fileName)
        {
            string folder = GetCloudStorageFolderName(folderName);
            string file = (fileName ?? string.Empty).Replace('\\', '/').TrimStart('/');
            // Example: folder "data/in/" and file "x.csv" give "data/in/x.csv", while
            // "data/in/x.csv" from a listing stays as it is; the prefix test is case-sensitive.
            if (folder.Length == 0 || file.StartsWith(folder, StringComparison.Ordinal))
            {
                return file;
            }
            return folder + file;
        }

        /// <summary>
        /// URI・リモートパスを "/" 1 つで連結する。後ろが http(s) の絶対 URL ならそれを返す。
        /// </summary>
        public static string CombineUri(string baseUri, string relativeUri)
        {
            if (string.IsNullOrEmpty(relativeUri))
            {
                // A missing relative part returns the base unchanged, with a null base turned into
                // empty.
                return baseUri ?? string.Empty;
            }
            if (string.IsNullOrEmpty(baseUri)
                || relativeUri.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || relativeUri.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                // An absolute http or https address replaces the base, and an empty base returns
                // the relative part with its slashes untouched.
                return relativeUri;
            }
            // Exactly one "/" joins the two parts whatever slashes either side had: "base/" and
            // "/v1" give "base/v1".
            return baseUri.TrimEnd('/', '\\') + "/" + relativeUri.TrimStart('/', '\\');
        }

        /// <summary>
        /// 一時フォルダー (&lt;システムの一時フォルダー&gt;/Gardetra)。無ければ作成する。
        /// </summary>
        public static string GetTempDir()
        {
            // A single shared subfolder of the system temp path; CreateDirectory does nothing when
            // it already exists.
            string dir = Path.Combine(Path.GetTempPath(), "Gardetra");
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// パス・オブジェクト名("/" 区切りも)からファイル名部分を取り出す
        /// </summary>
        private static string GetFileNameOnly(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            // Both separators count, so "a/b\c.csv" gives "c.csv", and a name that ends in a
            // separator gives "", which GetFileListByReadFileSeting uses to drop folder objects.
            int idx = fileName.LastIndexOfAny(new[] { '/', '\\' });
            return idx >= 0 ? fileName.Substring(idx + 1) : fileName;
        }

        /// <summary>
        /// ファイル名の {書式} (例: Results_{yyyyMMdd_HHmmss}.csv) を日時で置き換える。
        /// 日時書式でない {...} はそのまま残す。
        /// </summary>
        public static string GetRegexFileName(string fileNamePattern, DateTime dateTime)
        {
            if (string.IsNullOrEmpty(fileNamePattern))
            {
                return fileNamePattern ?? string.Empty;
            }
            // The content may not contain braces, so only innermost brace pairs are replaced.
            return Regex.Replace(fileNamePattern, @"\{([^{}]+)\}", m =>
            {
                string format = m.Groups[1].Value;
                // The content must consist only of date and time format letters, "_", "-", ".",
                // whitespace and the Japanese date and time unit characters; anything else, such
                // as {id}, stays as written, while {yyyyMMdd} becomes the eight-digit date.
                if (!Regex.IsMatch(format, @"^[yMdHhmsfF_\-\.\s年月日時分秒]+$"))
                {
                    return m.Value;
                }
                // Invariant culture keeps digits and separators the same on every locale.
                return dateTime.ToString(format, CultureInfo.InvariantCulture);
            });
        }

        /// <summary>
        /// 出力ファイル名。「ソースと同じファイル名」でソースがファイルなら、そのファイル名
        /// (型が違えば出力型の拡張子)。それ以外は出力先名の {書式} を開始日時で置き換えたもの。
        /// </summary>
        public static string GetTargetFileName(string tableNameTo, DateTime startTime, string fromFileName, bool filenameSameAsSource,
            DatabaseType dbTypeFrom, DatabaseType dbTypeTo)
        {
            // The source name is used only when the option is set, the source is a file type and a
            // source name exists; otherwise tableNameTo is treated as a {format} pattern.
            if (filenameSameAsSource && IsDatabaseTypeFile(dbTypeFrom) && !string.IsNullOrEmpty(fromFileName))
            {
                string name = GetFileNameOnly(fromFileName);
                if (dbTypeFrom != dbTypeTo)
                {
                    // Example: source "in/a.csv" copied to Excel gives "a.xlsx", and copied to CSV
                    // it stays "a.csv"; the folder part is always dropped.
                    name = Path.GetFileNameWithoutExtension(name) + "." + GetDefaultExt(dbTypeTo);
                }
                return name;
            }
            return GetRegexFileName(tableNameTo, startTime);
        }

        /// <summary>
        /// 拡張子の前に文字列を挿入する (例: a.csv, insert_success, "_" → a_insert_success.csv)
        /// </summary>
        public static string InsertIntoNormalFileName(string fileName, string insertText, string separator)
        {
            fileName = fileName ?? string.Empty;
            // nameStart is the index after the last separator, or 0 when there is none, so a dot
            // in a folder name is ignored.
            int nameStart = fileName.LastIndexOfAny(new[] { '/', '\\' }) + 1;
            int dot = fileName.LastIndexOf('.');
            // A name with no dot, or only a leading dot, gets the text at the end: ".env" with "x"
            // and "_" gives ".env_x", while "a.csv" gives "a_x.csv".
            if (dot <= nameStart)
            {
                return fileName + separator + insertText;
            }
            return fileName.Substring(0, dot) + separator + insertText + fileName.Substring(dot);
        }

        /// <summary>
        /// バックアップ・移動後のファイル名 (ファイル名部分のみ)。日時は yyyyMMddHHmmss。
        /// AddPrefix: 日時_a.csv / AddMiddle: a_日時.csv / AddSuffix: a.csv_日時
        /// </summary>
        public static string GetBakcupFileName(string fileName, FileRenameType renameType)
        {
            // The folder part is dropped, so the result is only the new file name.
            string name = GetFileNameOnly(fileName);
            string stamp = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            switch (renameType)
            {
                // Example with stamp S: AddPrefix gives S_a.csv, AddMiddle gives a_S.csv,
                // AddSuffix gives a.csv_S, and any other value keeps a.csv.
                case FileRenameType.AddPrefix: return stamp + "_" + name;
                case FileRenameType.AddMiddle: return InsertIntoNormalFileName(name, stamp, "_");
                case FileRenameType.AddSuffix: return name + "_" + stamp;
                default: return name;
            }
        }

        /// <summary>
        /// フォルダー直下のファイル(ファイル名と更新日時)。パターンは "|" 区切りで複数可 (例: "*.csv|*.txt")。
        /// フォルダーが無ければ空。
        /// </summary>
        public static GardetraFileInfo[] GetAllFilesWithDatetime(string folder, string searchPatterns)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
            {
                return new GardetraFileInfo[0];
            }
            // Overlapping patterns such as "*.csv|a*" would list a file twice; the set keeps its
            // first hit, so the order follows the pattern order and then the listing.
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            List<GardetraFileInfo> files = new List<GardetraFileInfo>();
            // A null pattern string means all files, and each piece is trimmed, so "*.csv | *.txt"
            // works.
            foreach (string pattern in (searchPatterns ?? "*").Split('|'))
            {
                foreach (string file in Directory.GetFiles(folder, pattern.Trim(), SearchOption.TopDirectoryOnly))
                {
                    if (seen.Add(file))
                    {
                        // Only the file name without its folder and its local last-write time are
                        // kept.
                        files.Add(new GardetraFileInfo(Path.GetFileName(file), File.GetLastWriteTime(file)));
                    }
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// 読込ファイル設定でファイル一覧を絞り込み・並べ替える。
        /// ファイルパターン指定ならマスクに合うファイル名だけ。フォルダーを表すオブジェクト("…/")は除く。
        /// </summary>
        public static GardetraFileInfo[] GetFileListByReadFileSeting(GardetraFileInfo[] files, ReadFileSetting readFileSetting)
        {
            // Entries whose name part is empty, such as folder objects ending in "/", are dropped
            // even when no setting is given.
            IEnumerable<GardetraFileInfo> list = (files ?? new GardetraFileInfo[0])
                .Where(f => f != null && !string.IsNullOrEmpty(GetFileNameOnly(f.FileName)));
            if (readFileSetting == null)
            {
                return list.ToArray();
            }
            if (readFileSetting.ReadFileListType == FileListType.FilePattern)
            {
                string errMsg = string.Empty;
                // ToList runs the matching at once, so errMsg is filled before it is read; the
                // lambda writes through ref to the captured local.
                list = list.Where(f => isFileNameTarget(f.FileName, readFileSetting.ReadFileNameSearchPattern, readFileSetting.FileMask, ref errMsg)).ToList();
                if (!string.IsNullOrEmpty(errMsg))
                {
                    // A non-empty errMsg comes from an invalid regular expression and is raised as
                    // ArgumentException.
                    throw new ArgumentException(errMsg);
                }
            }
            bool desc = readFileSetting.ReadFileSortAction == FileSortAction.DESC;
            if (readFileSetting.ReadFileSortBy == FileSortBy.FileName)
            {
                // Names are compared by their name part only and ignore case.
                list = desc ? list.OrderByDescending(f => GetFileNameOnly(f.FileName), StringComparer.OrdinalIgnoreCase)
                            : list.OrderBy(f => GetFileNameOnly(f.FileName), StringComparer.OrdinalIgnoreCase);
            }
            else if (readFileSetting.ReadFileSortBy == FileSortBy.UpdateDatetime)
            {
                // Sort values other than FileName and UpdateDatetime leave the filtered order
                // unchanged.
                list = desc ? list.OrderByDescending(f => f.LastModifiedDate) : list.OrderBy(f => f.LastModifiedDate);
            }
            return list.ToArray();
        }

        /// <summary>
        /// ファイル名(パスならファイル名部分)がマスクに合うか。
        /// WildCard: * と ? 、";" か "|" 区切りで複数、大文字小文字無視、全体一致。Regex: 正規表現(大文字小文字無視)。
        /// マスクが空なら全ファイルが対象。
        /// </summary>
        public static bool isFileNameTarget(string fileName, FileNameSearchPattern searchPattern, string fileMask)
        {
            string errMsg = string.Empty;
            // The error text is discarded, so an invalid regular expression simply gives false.
            return isFileNameTarget(fileName, searchPattern, fileMask, ref errMsg);
        }

        /// <summary>
        /// 同上。正規表現が不正なら errMsg にメッセージを入れて false。
        /// </summary>
        public static bool isFileNameTarget(string fileName, FileNameSearchPattern searchPattern, string fileMask, ref string errMsg)
        {
            // errMsg is reset first, so a message from an earlier call does not survive a
            // successful match.
            errMsg = string.Empty;
            string name = GetFileNameOnly(fileName);
            // This is checked before any matching: an empty mask makes every file a target.
            if (string.IsNullOrEmpty(fileMask))
            {
                return true;
            }
            try
            {
                if (searchPattern == FileNameSearchPattern.Regex)
                {
                    // Regex mode is an unanchored search, so the mask "csv" matches any name that
                    // contains it; only the wildcard path below is anchored.
                    return Regex.IsMatch(name, fileMask, RegexOptions.IgnoreCase);
                }
                foreach (string mask in fileMask.Split(new[] { ';', '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // The mask is escaped first and the escaped * and ? are then turned back into
                    // .* and .: "*.csv" becomes ^.*\.csv$ and "a?.txt" becomes ^a.\.txt$.
                    string regex = "^" + Regex.Escape(mask.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
                    if (Regex.IsMatch(name, regex, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (ArgumentException ex)
            {
                // Regex throws ArgumentException for an invalid pattern, and its message is handed
                // back through errMsg.
                errMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 識別子(スキーマ・テーブル・列)をデータベースの引用符で囲む。既に囲まれていればそのまま。
        /// SQL Server [..]、MySQL `..`、Oracle/PostgreSQL/DB2 "..."。ODBC とファイル型は囲まない。
        /// </summary>
        public static string QuoteSchemaTableColumnName(string name, DatabaseType dbType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            switch (dbType)
            {
                case DatabaseType.SQLServer:
                    // A name that is already wrapped is left alone; otherwise closing characters
                    // inside are doubled, so a]b becomes [a]]b].
                    return name.StartsWith("[") && name.EndsWith("]") ? name : "[" + name.Replace("]", "]]") + "]";
                case DatabaseType.MySQL:
                    return name.StartsWith("`") && name.EndsWith("`") ? name : "`" + name.Replace("`", "``") + "`";
                case DatabaseType.Oracle:
                case DatabaseType.PostgreSQL:
                case DatabaseType.DB2:
                    // The length test makes a lone double quote get quoted instead of counting as
                    // already wrapped; my"col becomes "my""col".
                    return name.Length > 1 && name.StartsWith("\"") && name.EndsWith("\"") ? name : "\"" + name.Replace("\"", "\"\"") + "\"";
                default:
                    // ODBC, file and all other types return the name unquoted.
                    return name;
            }
        }

        /// <summary>
        /// スキーマ付きのテーブル名 (スキーマが空ならテーブル名だけ)。各部分を引用符で囲む。
        /// </summary>
        public static string GetTableFullName(string schemaName, string tableName, DatabaseType dbType)
        {
            if (string.IsNullOrEmpty(schemaName))
            {
                // Example: schema dbo and table T on SQL Server give [dbo].[T], and an empty
                // schema gives [T].
                return QuoteSchemaTableColumnName(tableName, dbType);
            }
            return QuoteSchemaTableColumnName(schemaName, dbType) + "." + QuoteSchemaTableColumnName(tableName, dbType);
        }

        /// <summary>
        /// "schema.table" を最後の "." (引用符・角括弧の外)で分ける。"." が無ければスキーマは空。
        /// </summary>
        public static void GetSchemaNameTableName(string fullName, ref string schemaName, ref string tableName)
        {
            // The outputs start as no schema and the whole name as the table, and input with no
            // usable dot keeps that result.
            schemaName = string.Empty;
            tableName = fullName ?? string.Empty;
            if (string.IsNullOrEmpty(fullName))
            {
                return;
            }
            // closing holds the character that ends the current quoted or bracketed part, and dots
            // are ignored while it is set.
            char closing = '\0';
            int split = -1;
            for (int i = 0; i < fullName.Length; i++)
            {
                char c = fullName[i];
                if (closing != '\0')
                {
                    if (c == closing) closing = '\0';
                }
                else if (c == '"' || c == '`') closing = c;
                else if (c == '[') closing = ']';
                else if (c == '.') split = i;
            }
            // split > 0 ignores a leading dot. Example: [dbo].[a.b] splits at the dot after [dbo],
            // giving schema [dbo] and table [a.b]; for a.b.c the last dot wins, giving schema a.b
            // and table c.
            if (split > 0)
            {
                schemaName = fullName.Substring(0, split);
                tableName = fullName.Substring(split + 1);
            }
        }

        /// <summary>
        /// SQL Server のステージングテーブル名。一時テーブルなら "#" を付け(スキーマは付けられないので外す)、
        /// そうでなければ "#" を外す。
        /// </summary>
        public static string GetSqlserverTempTableName(string tableName, bool asTempTable)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                return tableName;
            }
            if (asTempTable)
            {
                string schema = string.Empty, table = string.Empty;
                GetSchemaNameTableName(tableName.Trim(), ref schema, ref table);
                // The schema is dropped: "dbo.Stage" gives "#Stage", and "#Stage" is kept as it
                // is.
                return table.StartsWith("#") ? table : "#" + table;
            }
            // The non-temporary form only trims and removes leading "#", keeping any schema, so
            // "#Stage" gives "Stage".
            return tableName.Trim().TrimStart('#');
        }

        #endregion

        #region 文字列・データ

        /// <summary>
        /// null / DBNull は ""、それ以外は ToString()
        /// </summary>
        public static string NvlStr(object value)
        {
            return IsNullOrDBNull(value) ? string.Empty : value.ToString();
        }

        public static bool IsNullOrDBNull(object value)
        {
            return value == null || value is DBNull;
        }

        /// <summary>
        /// 改行(CR/LF)を取り除く
        /// </summary>
        public static string RemoveLineBreakFromString(string text)
        {
            // Lines are joined with no separator: "a\r\nb" gives "ab".
            return text == null ? string.Empty : text.Replace("\r", string.Empty).Replace("\n", string.Empty);
        }

        /// <summary>
        /// 文字列を逆順にする
        /// </summary>
        public static string ReverseString(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        /// <summary>
        /// 最初の行
        /// </summary>
        public static string GetFirstLine(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            int idx = text.IndexOfAny(new[] { '\r', '\n' });
            // The text stops at the first CR or LF: "a\r\nb" gives "a".
            return idx >= 0 ? text.Substring(0, idx) : text;
        }

        /// <summary>
        /// 抽出条件の先頭の "WHERE" を取り除く
        /// </summary>
        public static string RemoveLeadingWhere(string filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
            {
                return string.Empty;
            }
            // \b makes only the whole word count, so "WHERE x=1" gives "x=1" but "whereabouts=1"
            // is kept.
            return Regex.Replace(filter, @"^\s*where\b\s*", string.Empty, RegexOptions.IgnoreCase).Trim();
        }

        /// <summary>
        /// {...} の日時式・ウォーターマーク参照を展開する (TemplateSafeEval)
        /// </summary>
        public static string EvaluateAndReplaceString(string input, WebApiWatermarkContext context)
        {
            return TemplateSafeEval.EvaluateAndReplaceString(input, context);
        }

        /// <summary>
        /// リクエスト本文の {...} を展開する。式でない {...} (JSON など)はそのまま残る。
        /// </summary>
        public static string EvaluateAndReplace(string text, WebApiWatermarkContext context)
        {
            // This calls the same TemplateSafeEval method as EvaluateAndReplaceString.
            return TemplateSafeEval.EvaluateAndReplaceString(text, context);
        }

        /// <summary>
        /// JSON・XML を整形する。どちらでもない・解析できない場合は元の文字列。
        /// </summary>
        public static string FormatJsonOrXml(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return text;
            }
            // The trimmed text is used only to choose a format and parse it; on failure the
            // original, untrimmed text is returned.
            string trimmed = text.Trim();
            try
            {
                if (trimmed.StartsWith("<"))
                {
                    // A leading "<" means XML, and parse errors fall into the empty catch below.
                    return ConvertXmlDocumentToFormattedString(LoadXmlDocument(trimmed));
                }
                if (trimmed.StartsWith("{") || trimmed.StartsWith("["))
                {
                    return JToken.Parse(trimmed).ToString(Newtonsoft.Json.Formatting.Indented);
                }
            }
            catch (Exception)
            {
            }
            return text;
        }

        /// <summary>
        /// XmlDocument を字下げした文字列にする
        /// </summary>
        public static string ConvertXmlDocumentToFormattedString(XmlDocument xmlDocument)
        {
            if (xmlDocument == null)
            {
                return string.Empty;
            }
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "  ",
                OmitXmlDeclaration = !(xmlDocument.FirstChild is XmlDeclaration)
            };
            using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (XmlWriter writer = XmlWriter.Create(sw, settings))
                {
                    // The writer is disposed before sw.ToString, so all of its output is in sw.
                    xmlDocument.Save(writer);
                }
                return sw.ToString();
            }
        }

        private static XmlDocument LoadXmlDocument(string xml)
        {
            // The null resolver and the prohibited DTD match the settings used in
            // DeserializeObject.
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            using (StringReader sr = new StringReader(xml))
            using (XmlReader reader = XmlReader.Create(sr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                doc.Load(reader);
            }
            return doc;
        }

        /// <summary>
        /// JSON を XML にする (ルート要素 "Root"。XmlToTreeNodeConverter と同じ形)
        /// </summary>
        public static XmlDocument GetXmlFromJsonString(string json)
        {
            // The JSON is placed under one element named Root, so an object with several top-level
            // properties still forms a single XML document.
            return JsonConvert.DeserializeXmlNode(json, "Root");
        }

        /// <summary>
        /// XML 文字列の構造ツリー (コピー処理と同じく、ドキュメント要素を深さ 0 の根とする)
        /// </summary>
        public static TreeNodeData GetXmlTreeNodeDataStructureFromString(string xml)
        {
            // Only the document element is passed, so the declaration and other top-level nodes
            // are not part of the tree.
            return new XmlToTreeNodeConverter().ConvertXmlNodeToTreeNodeStructure(LoadXmlDocument(xml).DocumentElement);
        }

        /// <summary>
        /// XML ファイルの構造ツリー (ファイルの宣言どおりの文字コードで読む)
        /// </summary>
        public static TreeNodeData GetXmlTreeNodeDataStructureFromFile(string fileName)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            // XmlReader reads the encoding from the file's declaration or BOM, unlike the JSON
            // file reader below, which is given UTF-8.
            using (XmlReader reader = XmlReader.Create(fileName, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                doc.Load(reader);
            }
            return new XmlToTreeNodeConverter().ConvertXmlNodeToTreeNodeStructure(doc.DocumentElement);
        }

        /// <summary>
        /// JSON 文字列の構造ツリー (ルート要素 "Root" を深さ 0 の根とする)
        /// </summary>
        public static TreeNodeData GetJsonTreeNodeDataStructureFromString(string json)
        {
            return new XmlToTreeNodeConverter().ConvertXmlNodeToTreeNodeStructure(GetXmlFromJsonString(json).DocumentElement);
        }

        /// <summary>
        /// JSON ファイルの構造ツリー (BOM で文字コード判定、既定 UTF-8)
        /// </summary>
        public static TreeNodeData GetJsonTreeNodeDataStructureFromFile(string fileName)
        {
            // ReadAllText given UTF8 still follows a BOM that names another Unicode encoding.
            return GetJsonTreeNodeDataStructureFromString(File.ReadAllText(fileName, Encoding.UTF8));
        }

        #endregion

        #region 時刻・ID

        public static DateTime GetToday()
        {
            return DateTime.Today;
        }

        /// <summary>
        /// タイムゾーン (未指定・不明ならこのマシンのローカル)
        /// </summary>
        public static TimeZoneInfo GetTimeZoneInfoSafe(string timeZoneId)
        {
            return TimeZoneUtils.GetTimeZoneInfoSafe(timeZoneId);
        }

        /// <summary>
        /// 列の型がタイムゾーン(オフセット)付きの日時か
        /// </summary>
        public static bool IsTimestampWithTimeZone(string columnType, DataSourceProductName productName)
        {
            if (string.IsNullOrWhiteSpace(columnType))
            {
                return false;
            }
            // The type is upper-cased and whitespace runs are collapsed, so "timestamp  with time
            // zone" matches the rules below.
            string type = Regex.Replace(columnType.Trim().ToUpperInvariant(), @"\s+", " ");
            if (type.Contains("WITH LOCAL TIME ZONE") || type.Contains("WITHOUT TIME ZONE"))
            {
                // These exclusions win over every rule below.
                return false;
            }
            if (type.Contains("WITH TIME ZONE") || type.StartsWith("TIMESTAMPTZ") || type.StartsWith("DATETIMEOFFSET"))
            {
                return true;
            }
            if (productName == DataSourceProductName.Snowflake)
            {
                // For DataSourceProductName.Snowflake both the TIMESTAMP_TZ and TIMESTAMP_LTZ
                // prefixes count; BigQuery and Salesforce below need an exact type name.
                return type.StartsWith("TIMESTAMP_TZ") || type.StartsWith("TIMESTAMP_LTZ");
            }
            if (productName == DataSourceProductName.BigQuery)
            {
                return type == "TIMESTAMP";
            }
            if (productName == DataSourceProductName.Salesforce)
            {
                return type == "DATETIME";
            }
            return false;
        }

        /// <summary>
        /// 列一覧のうち指定の列がタイムゾーン付きの日時型か
        /// </summary>
        public static bool HasTimeZone(List<TableColumnInfo> columns, string columnName, DataSourceProductName productName)
        {
            // The column name ignores case, and a missing list or column gives false.
            TableColumnInfo column = columns?.FirstOrDefault(c => c != null && string.Equals(c.ColumnName, columnName, StringComparison.OrdinalIgnoreCase));
            return column != null && IsTimestampWithTimeZone(column.ColumnType, productName);
        }

        /// <summary>
        /// このマシン(サーバー)のローカル日時を UTC にする
        /// </summary>
        public static DateTimeOffset ConvertServerLocalToUtc(DateTime serverLocal)
        {
            // Kind is set to Unspecified so the DateTimeOffset constructor accepts any input,
            // since it rejects a Utc or Local value whose offset does not match. Example: at a
            // local offset of +09:00, 10:00 becomes 01:00 UTC.
            DateTime local = DateTime.SpecifyKind(serverLocal, DateTimeKind.Unspecified);
            return new DateTimeOffset(local, TimeZoneInfo.Local.GetUtcOffset(local)).ToUniversalTime();
        }

        /// <summary>
        /// UTC をこのマシン(サーバー)のローカル日時(オフセット付き)にする
        /// </summary>
        public static DateTimeOffset ConvertUtcToServerLocal(DateTimeOffset utc)
        {
            return TimeZoneInfo.ConvertTime(utc, TimeZoneInfo.Local);
        }

        /// <summary>
        /// 新しい設定 ID (GUID 形式。英数字と "-" だけなので CLI の ID 検査も通る)
        /// </summary>
        public static string GetNewID(SettingFileType settingFileType)
        {
            // The result is five uppercase hexadecimal groups shaped 8-4-4-4-12.
            return Guid.NewGuid().ToString("D").ToUpperInvariant();
        }

        /// <summary>
        /// 接頭辞付きの一意な ID (例: "SR" + 32 桁の16進)
        /// </summary>
        public static string GetGuidID(string prefix)
        {
            // A null prefix gives just the 32 hexadecimal digits.
            return (prefix ?? string.Empty) + Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        #endregion

        #region エディションの上限 (ライセンス)

        /// <summary>
        /// ライセンスのエディションで登録できる接続数
        /// </summary>
        public static int GetConnectionCountLimit(LicenseSetting licenseSetting)
        {
            // A null license or an edition not listed falls back to the Express limit.
            switch (licenseSetting?.Edition)
            {
                case LicenseEdition.Developer: return CommonConsts.ConnectionCountLimitDeveloper;
                case LicenseEdition.Standard: return CommonConsts.ConnectionCountLimitStandard;
                case LicenseEdition.Enterprise: return CommonConsts.ConnectionCountLimitEnterprise;
                default: return CommonConsts.ConnectionCountLimitExpress;
            }
        }

        /// <summary>
        /// ライセンスのエディションで登録できるマッピング数
        /// </summary>
        public static int GetMappingCountLimit(LicenseSetting licenseSetting)
        {
            switch (licenseSetting?.Edition)
            {
                case LicenseEdition.Developer: return CommonConsts.MappingCountLimitDeveloper;
                case LicenseEdition.Standard: return CommonConsts.MappingCountLimitStandard;
                case LicenseEdition.Enterprise: return CommonConsts.MappingCountLimitEnterprise;
                default: return CommonConsts.MappingCountLimitExpress;
            }
        }

        public static bool IsConnetcionCountOverLimit(int connectionCount, LicenseSetting licenseSetting)
        {
            // The test is strictly greater, so a count equal to the limit is not over it.
            return connectionCount > GetConnectionCountLimit(licenseSetting);
        }

        public static bool IsMappingCountOverLimit(int mappingCount, LicenseSetting licenseSetting)
        {
            return mappingCount > GetMappingCountLimit(licenseSetting);
        }

        #endregion
    }
}
