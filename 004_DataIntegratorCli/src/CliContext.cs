using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace DataIntegratorCli
{
    internal sealed class CliContext
    {
        internal GardetraWorkerBasicSetting Basic;
        internal readonly string SettingsFile;
        internal readonly bool IsAi;
        internal string Root { get { return Path.GetFullPath(Basic.ConfigFilePath); } }

        internal CliContext(CliArguments args)
        {
            IsAi = args.IsAi;
            SettingsFile = Path.GetFullPath(args.Get("settings-file",
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IxreRen", "Gardetra", "GardetraWorkerBasic.config")));
            if (!File.Exists(SettingsFile))
                throw new CliException("LOCAL_SETTINGS_MISSING", "StudioでSDIを初期設定するか、--settings-fileでローカル設定を指定してください。", 4);
            Basic = CliFiles.ReadXml<GardetraWorkerBasicSetting>(SettingsFile);
            if (string.IsNullOrWhiteSpace(Basic.ConfigFilePath))
                throw new CliException("CONFIG_ROOT_MISSING", "設定フォルダーが未指定です。", 4);
        }
        internal GardetraSystemSettings System()
        {
            // LoadSystemSetting only reads; the management key is checked here so that a key this
            // machine cannot read stops the command before any database or run record is touched.
            try { var system = DataIntegratorCommon.Utils.DataIntegratorUtils.LoadSystemSetting(Basic, SettingsFile); system.MappingExecutionSettings.RequireSystemId(); return system; }
            catch (Exception) { throw new CliException("MANAGEMENT_KEY_UNAVAILABLE", "システム設定または管理キーを利用できません。登録状態とローカル設定のACLを確認してください。", 4); }
        }
        internal string PathFor(string type, string id)
        {
            return Path.Combine(Root, type, CliFiles.Id(id) + ".config");
        }
        internal List<T> ReadList<T>(string type)
        {
            var directory = Path.Combine(Root, type);
            var result = new List<T>();
            var unreadable = new List<object>();
            if (!Directory.Exists(directory)) return result;
            // Ordinal sorting gives the same file order regardless of culture.
            foreach (var file in Directory.GetFiles(directory, "*.config").OrderBy(x => x, StringComparer.Ordinal))
            {
                try { result.Add(CliFiles.ReadXml<T>(file)); }
                catch (CliException error) { unreadable.Add(new { FileName = Path.GetFileName(file), error.Code }); }
            }
            // Every unreadable file is collected first and reported in one error, so a partial
            // list is never returned.
            if (unreadable.Count > 0) throw new CliException("SETTINGS_UNREADABLE", "読み込めない設定があります。破損・アクセス権を確認してください。", 4, null, unreadable);
            return result;
        }
        internal DataIntegratorCommon.Setting.ConnectionTaskSetting Connection(string id)
        {
            var matches = ReadList<DataIntegratorCommon.Setting.ConnectionTaskSetting>("Connection").Where(x => x.ConnectionID == id).ToList();
            // Both a missing ID and a duplicated ID fail.
            if (matches.Count != 1) throw new CliException("CONNECTION_NOT_FOUND", "Connectionを一意に特定できません。", 2);
            return matches[0];
        }

        internal static object Processes(bool includeAiRestrictions = true)
        {
            var found = new List<string>();
            using (var current = Process.GetCurrentProcess())
                foreach (var process in Process.GetProcesses())
                    using (process)
                    {
                        // The current process has the same name as other CLI instances, so it is
                        // skipped to avoid reporting itself as busy.
                        if (process.Id == current.Id) continue;
                        string name;
                        // In AI mode a process whose name cannot be read aborts the check;
                        // otherwise that process is ignored.
                        // Mono reads the name only when asked, so a process that exited after
                        // the list was taken throws here; it is skipped like a finished process.
                        try { name = process.ProcessName; } catch (InvalidOperationException) when (process.HasExited) { continue; } catch { if (includeAiRestrictions) throw new CliException("PROCESS_STATE_UNKNOWN", "プロセス状態を確認できません。", 4); continue; }
                        // Under Mono every managed program runs as mono: its name is the last .exe of its
                        // command line (under mono-service the service's comes after mono-service.exe).
                        if (Type.GetType("Mono.Runtime") != null)
                            try { var exe = File.ReadAllText("/proc/" + process.Id + "/cmdline").Split('\0').LastOrDefault(x => x.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)); if (exe != null) name = Path.GetFileNameWithoutExtension(exe); }
                            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { continue; }
                        if (includeAiRestrictions && (name.Equals("SimpleDataIntegratorStudio", StringComparison.OrdinalIgnoreCase) || name.Equals("DataIntegratorStudio", StringComparison.OrdinalIgnoreCase))) found.Add("studio");
                        if (includeAiRestrictions && name.Equals("DataIntegratorService", StringComparison.OrdinalIgnoreCase)) found.Add("worker");
                        if (name.Equals("GardetraCli", StringComparison.OrdinalIgnoreCase)) found.Add("cli");
                    }
            if (includeAiRestrictions)
                using (var service = new ServiceController("SimpleDataIntegratorWorker"))
                    try { if (service.Status != ServiceControllerStatus.Stopped) found.Add("worker"); }
                    // Mono has no service control manager: the service reads as not installed.
                    catch (NotImplementedException) { }
                    catch (InvalidOperationException ex) when (ex.InnerException is System.ComponentModel.Win32Exception win32 && win32.NativeErrorCode == 1060) { }
                    catch (InvalidOperationException) { throw new CliException("PROCESS_STATE_UNKNOWN", "Workerサービス状態を確認できません。", 4); }
            return found.Distinct().ToArray();
        }
        internal IDisposable Work(bool allowRecovery = false)
        {
            // Outside AI mode only other CLI processes are detected; Studio and Worker checks
            // apply only when IsAi is set.
            var running = (string[])Processes(IsAi);
            foreach (var check in new[] { new[] { "studio", "STUDIO_RUNNING" }, new[] { "worker", "WORKER_RUNNING" } })
                if (running.Contains(check[0])) throw new CliException(check[1], "Studio終了・Worker停止・他CLI実行なしを確認してください。", 5);
            if (running.Contains("cli")) throw new CliException("CLI_BUSY", "他のCLI作業の終了を確認してください。", 5);
            if (IsAi && ReadList<DataIntegratorCommon.Setting.WorkerAgentSetting>("WorkerAgent").Count > 1)
                throw new CliException("UNSUPPORTED_FEATURE", "AIモードの変更・実行は単一Worker構成のみ対応します。", 9);
            var directory = Path.Combine(Root, "Runtime", "ai-control");
            Directory.CreateDirectory(directory);
            // The open stream is the work lock: FileShare.None, and the lock on its first byte where share
            // modes are not enforced between processes (Mono), make a second CLI fail with IOException
            // until this stream is disposed, so callers must keep the returned IDisposable alive for the
            // whole operation.
            FileStream work = null; try { work = new FileStream(Path.Combine(directory, "cli-work.lck"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); work.Lock(0, 1); } catch (IOException) { work?.Dispose(); throw new CliException("CLI_BUSY", "別のCLI作業が実行中です。", 5); }
            // If the pending-apply check throws, the lock stream is disposed before rethrowing so
            // the lock file is not left held.
            try { if (!allowRecovery && CliStore.HasPending(this)) throw new CliException("RECOVERY_REQUIRED", "未完了の設定適用があります。plan recoverで確認してください。", 6); return work; }
            catch { work.Dispose(); throw; }
        }
    }
}
