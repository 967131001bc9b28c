/*
 * Stages configuration setting files generated from an integration plan, then applies them to the
 * configuration root through a journaled commit that can be rolled back. Generate compiles the
 * plan, validates each setting as XML, and writes the files plus a manifest into a separate output
 * folder; the manifest holds the plan hash, IDs and per-file hashes. Apply reloads that manifest
 * and recompiles the plan against current metadata. It checks each artifact and each live file
 * against the recorded hashes, then passes the changed files and an updated plan registry to
 * Commit. Commit journals backups before writing and calls Rollback on failure. Recover inspects
 * or rolls back a journal left uncommitted.
 */
using DataIntegratorCommon.Setting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DataIntegratorCli
{
    internal static class CliStore
    {
        /// <summary>
        /// The registry file name comes from a hash of the plan key, not the key itself, so the key
        /// never becomes a path segment.
        /// </summary>
        internal static string RegistryPath(CliContext ctx, string key)
        {
            return Path.Combine(ctx.Root, "Runtime", "ai-plans", CliFiles.HashText(key) + ".json");
        }

        internal static PlanRegistry Registry(CliContext ctx, string key)
        {
            var path = RegistryPath(ctx, key);
            // Null means no apply has saved a registry for this key yet; Apply then has no cached
            // hashes to skip against.
            return File.Exists(path) ? JsonSupport.Read<PlanRegistry>(path) : null;
        }

        /// <summary>
        /// A journal is pending when its state is neither committed nor rolled_back, for example
        /// prepared, writing or recovery_required as Commit leaves it.
        /// </summary>
        internal static bool HasPending(CliContext ctx)
        {
            var root = Path.Combine(ctx.Root, "Runtime", "ai-applies");
            return Directory.Exists(root)
                && Directory.GetFiles(root, "journal.json", SearchOption.AllDirectories).Any(f =>
                {
                    var j = JsonSupport.Read<ApplyJournal>(f);
                    return j.State != "committed" && j.State != "rolled_back";
                });
        }

        /// <summary>
        /// Only deployable mode asks Build to verify metadata. The manifest is marked deployable
        /// only when that verification succeeded, and Apply later refuses anything else.
        /// </summary>
        internal static object Generate(IntegrationPlan plan, CliContext ctx, string mode, string output, CliResult result)
        {
            CliPlan.Require(mode == "draft" || mode == "deployable", "INVALID_MODE", "modeはdraft/deployableです。");
            var compiled = CliPlan.Build(plan, ctx, mode == "deployable", result);
            // Build reports problems through result, so a nonzero exit code returns here before
            // any file is written.
            if (result.ExitCode != 0) return new { ok = false, deployable = false };
            // PlanHash is taken over the serialized plan; Apply recomputes it to detect edits to
            // the embedded plan after generation.
            var manifest = new Manifest
            {
                ConfigRoot = ctx.Root,
                Plan = plan,
                PlanHash = CliFiles.HashText(JsonSupport.Stringify(plan)),
                Deployable = mode == "deployable" && compiled.MetadataVerified,
                Metadata = compiled.Metadata
            };
            var outRoot = Path.GetFullPath(output);
            // The output folder may not equal, sit inside, or contain the config root. Example:
            // with root C:\cfg, output C:\cfg\out fails the first test and C:\ fails the second.
            CliPlan.Require(!Within(outRoot, ctx.Root) && !Within(ctx.Root, outRoot), "OUTPUT_OVERLAPS_CONFIG", "生成先は運用設定フォルダーと独立した場所を指定してください。");
            // Every item is serialized and validated before the first write, so an invalid item
            // throws while nothing is yet on disk.
            var pending = new List<KeyValuePair<string, byte[]>>();
            foreach (var item in compiled.Items)
            {
                var cacheKey = item.Kind + "/" + item.Key;
                manifest.Ids.Add(cacheKey, item.Id);
                var bytes = CliFiles.Xml(item.Value);
                var path = Path.Combine(outRoot, item.Kind, CliFiles.Id(item.Id) + ".config");
                ValidateXml(item.Kind, bytes, item.Id);
                pending.Add(new KeyValuePair<string, byte[]>(path, bytes));
                // Hash covers the generated bytes and is checked against the artifact during
                // Apply. ExpectedHash comes from the compiled item and is later compared with the
                // live file.
                manifest.Files.Add(new ManifestFile { Kind = item.Kind, Key = item.Key, Id = item.Id, Hash = CliFiles.Hash(bytes), ExpectedHash = item.ExpectedHash });
            }
            foreach (var w in pending) { CliFiles.Write(w.Key, w.Value); result.Artifacts.Add(new { path = w.Key, hash = CliFiles.Hash(w.Value) }); }
            var manifestPath = Path.Combine(outRoot, "manifest.json");
            JsonSupport.Write(manifestPath, manifest);
            JsonSupport.Write(Path.Combine(outRoot, "validation.json"), new { ok = true, deployable = manifest.Deployable, checks = result.Checks, issues = result.Issues });
            CliReport.Write(manifest, outRoot, result, outRoot);
            result.Artifacts.Add(new { path = manifestPath, hash = CliFiles.HashFile(manifestPath) });
            return new { ok = true, deployable = manifest.Deployable, manifest = manifestPath, files = manifest.Files.Select(x => new { x.Kind, x.Id, x.Key }) };
        }

        /// <summary>
        /// True when path equals root or lies beneath it. Both are normalized and trimmed of
        /// trailing separators, and the comparison ignores case.
        /// </summary>
        private static bool Within(string path, string root)
        {
            var rel = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            var parent = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
            // The separator appended to parent keeps siblings apart: C:\cfg2 is not within C:\cfg.
            return rel.Equals(parent, StringComparison.OrdinalIgnoreCase) || rel.StartsWith(parent + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps the three setting kinds to their XML types; any other kind throws with exit code 3.
        /// </summary>
        internal static object ReadXml(string kind, string path)
        {
            if (kind == "Connection") return CliFiles.ReadXml<ConnectionTaskSetting>(path);
            if (kind == "Mapping") return CliFiles.ReadXml<TableMappingSetting>(path);
            if (kind == "Schedule") return CliFiles.ReadXml<ScheduleSetting>(path);
            throw new CliException("INVALID_SETTING_KIND", "設定種別が不正です。", 3);
        }

        /// <summary>
        /// Confirms the bytes deserialize into the setting type for kind, with DTDs prohibited and
        /// no resolver, and that the ID inside matches the file's ID.
        /// </summary>
        private static void ValidateXml(string kind, byte[] bytes, string id)
        {
            var type = kind == "Connection" ? typeof(ConnectionTaskSetting) : kind == "Mapping" ? typeof(TableMappingSetting) : kind == "Schedule" ? typeof(ScheduleSetting) : null;
            CliPlan.Require(type != null, "INVALID_SETTING_KIND", "設定種別が不正です。");
            using (var ms = new MemoryStream(bytes))
            using (var xr = System.Xml.XmlReader.Create(ms, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null }))
            {
                var obj = new System.Xml.Serialization.XmlSerializer(type).Deserialize(xr);
                var actualId = obj is ConnectionTaskSetting ? ((ConnectionTaskSetting)obj).ConnectionID : obj is TableMappingSetting ? ((TableMappingSetting)obj).MappingID : ((ScheduleSetting)obj).ScheduleID;
                CliPlan.Require(actualId == id, "SETTING_ID_MISMATCH", "設定内IDとファイルIDが一致しません。");
                // GetExecuteTime runs against the schedule's timing values, so any exception it
                // throws fails validation before anything is written.
                if (obj is ScheduleSetting s) s.GetExecuteTime(DateTime.Today);
            }
        }

        /// <summary>
        /// Re-verifies a deployable manifest against the current plan, metadata, artifacts and live
        /// files, then commits only the items whose live file differs from what a previous apply of
        /// the same plan wrote.
        /// </summary>
        internal static object Apply(CliContext ctx, string manifestPath, CliResult result)
        {
            var manifest = JsonSupport.Read<Manifest>(manifestPath);
            // Only a schema 1.0 manifest built in deployable mode, with its plan embedded, is
            // accepted.
            CliPlan.Require(manifest != null && manifest.SchemaVersion == "1.0" && manifest.Deployable && manifest.Plan != null, "METADATA_UNVERIFIED", "\u9069\u7528\u53ef\u80fd\u30e2\u30fc\u30c9\u3067\u751f\u6210\u3057\u76f4\u3057\u3066\u304f\u3060\u3055\u3044\u3002");
            CliPlan.Require(Path.GetFullPath(manifest.ConfigRoot).Equals(ctx.Root, StringComparison.OrdinalIgnoreCase), "CONFIG_ROOT_MISMATCH", "\u751f\u6210\u6642\u306e\u8a2d\u5b9a\u30d5\u30a9\u30eb\u30c0\u30fc\u3068\u4e00\u81f4\u3057\u307e\u305b\u3093\u3002");
            CliPlan.Require(CliFiles.HashText(JsonSupport.Stringify(manifest.Plan)) == manifest.PlanHash, "PLAN_HASH_MISMATCH", "生成後にPlanが変更されています。");
            // Compilation, checks and commit all run inside the scope from ctx.Work(false), which
            // is disposed on every exit, early returns included.
            using (ctx.Work(false))
            {
                // The IDs recorded at generation are passed back into Build.
                var compiled = CliPlan.Build(manifest.Plan, ctx, true, result, manifest.Ids);
                if (result.ExitCode != 0) return new { ok = false };
                // Counts must agree, and each metadata entry's fingerprint must equal the one
                // captured at generation, so any structural change since then blocks the apply.
                CliPlan.Require(compiled.Metadata.Count == manifest.Metadata.Count && compiled.Metadata.All(x => manifest.Metadata.ContainsKey(x.Key) && x.Value.Fingerprint == manifest.Metadata[x.Key].Fingerprint), "METADATA_CHANGED", "生成後にDB構造が変わりました。再生成してください。");
                CliPlan.Require(compiled.Items.Count == manifest.Files.Count, "MANIFEST_MISMATCH", "生成物一覧がPlanと一致しません。");
                var writes = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
                var registry = new PlanRegistry { PlanKey = manifest.Plan.PlanKey, PlanHash = manifest.PlanHash, Ids = manifest.Ids };
                var oldRegistry = Registry(ctx, manifest.Plan.PlanKey);
                foreach (var item in compiled.Items)
                {
                    // Each compiled item must match exactly one manifest entry on kind, id and
                    // key.
                    var mf = manifest.Files.Where(x => x.Kind == item.Kind && x.Id == item.Id && x.Key == item.Key).ToList();
                    CliPlan.Require(mf.Count == 1, "MANIFEST_MISMATCH", "生成物を一意に特定できません。");
                    var manifestFile = mf[0];
                    var manifestDir = Path.GetDirectoryName(Path.GetFullPath(manifestPath));
                    var artifactPath = Path.Combine(manifestDir, item.Kind, CliFiles.Id(item.Id) + ".config");
                    // The artifact path is rebuilt relative to the manifest's own folder, so the
                    // output folder can be moved as a unit; its bytes must still hash as recorded.
                    CliPlan.Require(CliFiles.HashFile(artifactPath) == manifestFile.Hash, "ARTIFACT_HASH_MISMATCH", "生成物の内容が変更されています。");
                    // Both timestamps are set to DateTime.MinValue before serializing, so only
                    // setting content decides whether the artifact still equals the recompiled
                    // plan.
                    var fromManifest = ReadXml(item.Kind, artifactPath);
                    ((GardetraSettings)fromManifest).LastUpdateTime = DateTime.MinValue;
                    ((GardetraSettings)item.Value).LastUpdateTime = DateTime.MinValue;
                    CliPlan.Require(CliFiles.Hash(CliFiles.Xml(fromManifest)) == CliFiles.Hash(CliFiles.Xml(item.Value)), "ARTIFACT_PLAN_MISMATCH", "生成物と再検証したPlanが一致しません。");
                    var path = ctx.PathFor(item.Kind, item.Id);
                    var currentHash = CliFiles.HashFile(path);
                    var cacheKey = item.Kind + "/" + item.Key;
                    // Skip rule: the previous registry has the same plan hash, and the live file
                    // still hashes to what that apply wrote. The item is then already applied and
                    // is carried into the new registry without a write, so repeating an apply
                    // saves nothing.
                    if (oldRegistry != null && oldRegistry.PlanHash == manifest.PlanHash && oldRegistry.Hashes.TryGetValue(cacheKey, out var cached) && currentHash == cached)
                    {
                        registry.Hashes[cacheKey] = currentHash;
                        continue;
                    }
                    // Otherwise the live file must still be in the state the plan was compiled
                    // against. Its hash must equal the manifest's expected hash, and that must
                    // equal the freshly compiled one.
                    CliPlan.Require(currentHash == manifestFile.ExpectedHash && manifestFile.ExpectedHash == item.ExpectedHash, "CONFIG_CONFLICT", "運用設定が変更・削除されています。差分を確認してください。");
                    ((GardetraSettings)fromManifest).LastUpdateTime = DateTime.Now;
                    // The artifact, stamped with the current time, is what gets revalidated and
                    // written. Its hash becomes the registry entry that the skip rule compares
                    // against next time.
                    var bytes = CliFiles.Xml(fromManifest);
                    ValidateXml(item.Kind, bytes, item.Id);
                    // Keys are root-relative and compared without case, so two items resolving to
                    // the same path make Add throw.
                    writes.Add(Relative(ctx, path), bytes);
                    registry.Hashes[cacheKey] = CliFiles.Hash(bytes);
                }
                // When every item is skipped, nothing is committed and the registry is not
                // rewritten.
                if (writes.Count == 0) return new { ok = true, status = "no_change", state = "stopped" };
                registry.ApplyId = "APPLY" + Guid.NewGuid().ToString("N");
                // The registry goes into the same commit, so it is written and rolled back
                // together with the setting files.
                writes.Add(Relative(ctx, RegistryPath(ctx, manifest.Plan.PlanKey)), Encoding.UTF8.GetBytes(JsonSupport.Stringify(registry)));
                Commit(ctx, writes, registry.ApplyId);
                return new { ok = true, status = "saved", applyId = registry.ApplyId, state = "stopped", serviceCycled = false };
            }
        }

        /// <summary>
        /// Throws INVALID_PATH with exit code 3 outside the root; otherwise returns the
        /// forward-slash path below it. Example: root C:\cfg and C:\cfg\Mapping\A.config give
        /// Mapping/A.config.
        /// </summary>
        internal static string Relative(CliContext ctx, string path)
        {
            var full = Path.GetFullPath(path);
            if (!Within(full, ctx.Root)) throw new CliException("INVALID_PATH", "書込先が設定フォルダー外です。", 3);
            return full.Substring(ctx.Root.TrimEnd(Path.DirectorySeparatorChar).Length + 1).Replace('\\', '/');
        }

        /// <summary>
        /// Accepts only Kind/name.config for the three setting kinds, Runtime/ai-plans/name.json,
        /// or the version file. It rejects empty or rooted paths and any . or .. segment.
        /// </summary>
        private static string Target(CliContext ctx, string relative)
        {
            CliPlan.Require(!string.IsNullOrWhiteSpace(relative) && !Path.IsPathRooted(relative) && !relative.Split('/', '\\').Any(x => x == ".." || x == "."), "INVALID_PATH", "書込先の相対パスが不正です。");
            var p = relative.Replace('\\', '/').Split('/');
            bool settingFile = p.Length == 2 && new[] { "Connection", "Mapping", "Schedule" }.Contains(p[0]) && p[1].EndsWith(".config", StringComparison.Ordinal);
            bool registryFile = p.Length == 3 && p[0] == "Runtime" && p[1] == "ai-plans" && p[2].EndsWith(".json", StringComparison.Ordinal);
            bool versionFile = relative == "Runtime/GardetraConfigVersion.config";
            CliPlan.Require(settingFile || registryFile || versionFile, "INVALID_PATH", "許可されていない設定書込先です。");
            // CliFiles.Id is applied to the file name stem only for its effect; the returned value
            // is discarded.
            if (settingFile) CliFiles.Id(Path.GetFileNameWithoutExtension(p[1]));
            if (registryFile) CliFiles.Id(Path.GetFileNameWithoutExtension(p[2]));
            var path = Path.GetFullPath(Path.Combine(ctx.Root, relative));
            // A final containment check runs after resolving against the root.
            CliPlan.Require(Within(path, ctx.Root), "INVALID_PATH", "書込先が設定フォルダー外です。");
            return path;
        }

        /// <summary>
        /// Steps run in order: journal prepared with backups, state writing, all files written,
        /// each re-hashed and parsed, state committed. On any exception it rolls back and throws
        /// APPLY_FAILED with exit code 6, carrying applyId and the final state.
        /// </summary>
        internal static void Commit(CliContext ctx, Dictionary<string, byte[]> writes, string applyId = null)
        {
            applyId = applyId ?? "APPLY" + Guid.NewGuid().ToString("N");
            var relVersion = "Runtime/GardetraConfigVersion.config";
            // Every commit rewrites the version file with a new VersionId, replacing any entry the
            // caller put under that key.
            writes[relVersion] = CliFiles.Xml(new UpdateConfigVersionSetting { LastUpdateTime = DateTime.Now, VersionId = Guid.NewGuid().ToString("N"), UpdateAgentId = "GardetraCli" });
            var journal = new ApplyJournal { ApplyId = applyId, State = "prepared" };
            foreach (var w in writes)
            {
                var path = Target(ctx, w.Key);
                var before = File.Exists(path) ? File.ReadAllBytes(path) : null;
                // Each entry keeps the prior content as Base64 with its hash, or nulls when the
                // file did not exist, so Rollback can restore or delete it. Calling Target here
                // makes a disallowed path throw before any journal exists.
                journal.Files.Add(new JournalFile { RelativePath = w.Key, BeforeHash = before == null ? null : CliFiles.Hash(before), AfterHash = CliFiles.Hash(w.Value), BackupBase64 = before == null ? null : Convert.ToBase64String(before) });
            }
            var journalPath = Path.Combine(ctx.Root, "Runtime", "ai-applies", applyId, "journal.json");
            // The journal reaches disk before any target is touched, so an interrupted write
            // leaves a record for HasPending and Recover.
            JsonSupport.Write(journalPath, journal);
            try
            {
                journal.State = "writing"; JsonSupport.Write(journalPath, journal);
                foreach (var w in writes) CliFiles.Write(Target(ctx, w.Key), w.Value);
                foreach (var f in journal.Files)
                {
                    // Verification re-reads every written file: its hash must match AfterHash,
                    // setting files must parse as their kind, and the version file as its own
                    // type.
                    CliPlan.Require(CliFiles.HashFile(Target(ctx, f.RelativePath)) == f.AfterHash, "WRITE_VERIFICATION_FAILED", "保存後のハッシュが一致しません。");
                    var segments = f.RelativePath.Split('/');
                    if (segments.Length == 2 && new[] { "Connection", "Mapping", "Schedule" }.Contains(segments[0])) ReadXml(segments[0], Target(ctx, f.RelativePath));
                    else if (f.RelativePath == "Runtime/GardetraConfigVersion.config") CliFiles.ReadXml<UpdateConfigVersionSetting>(Target(ctx, f.RelativePath));
                }
                journal.State = "committed"; JsonSupport.Write(journalPath, journal);
            }
            catch
            {
                // If rollback itself throws, the state becomes recovery_required and the journal
                // stays for Recover.
                try { Rollback(ctx, journal); journal.State = "rolled_back"; JsonSupport.Write(journalPath, journal); }
                catch { journal.State = "recovery_required"; JsonSupport.Write(journalPath, journal); }
                throw new CliException("APPLY_FAILED", "保存に失敗しました。plan recoverで確認し、復旧完了までStudio・Workerを起動しないでください。", 6, null, new { applyId, state = journal.State });
            }
        }

        /// <summary>
        /// Entries are undone in reverse order. A file at neither its before nor its after hash has
        /// been changed by something else and raises RECOVERY_CONFLICT. A file at its before hash
        /// is left alone, one with no backup is deleted, and otherwise the backup is rewritten once
        /// its hash is checked.
        /// </summary>
        private static void Rollback(CliContext ctx, ApplyJournal j)
        {
            foreach (var f in j.Files.AsEnumerable().Reverse())
            {
                var path = Target(ctx, f.RelativePath);
                var current = CliFiles.HashFile(path);
                CliPlan.Require(current == f.BeforeHash || current == f.AfterHash, "RECOVERY_CONFLICT", "復旧対象に別の変更があります。");
                if (current == f.BeforeHash) continue;
                if (f.BackupBase64 == null) { if (File.Exists(path)) File.Delete(path); continue; }
                var bytes = Convert.FromBase64String(f.BackupBase64);
                CliPlan.Require(CliFiles.Hash(bytes) == f.BeforeHash, "BACKUP_CORRUPT", "バックアップが破損しています。");
                CliFiles.Write(path, bytes);
            }
        }

        /// <summary>
        /// inspect returns the journal's state and per-file hashes without changing anything.
        /// rollback, the only other action, refuses journals already committed.
        /// </summary>
        internal static object Recover(CliContext ctx, string id, string action)
        {
            // The id goes through CliFiles.Id before it becomes a folder name.
            var journalPath = Path.Combine(ctx.Root, "Runtime", "ai-applies", CliFiles.Id(id), "journal.json");
            var j = JsonSupport.Read<ApplyJournal>(journalPath);
            if (action == "inspect") return new { j.ApplyId, j.State, entries = j.Files.Select(f => new { path = f.RelativePath, before = f.BeforeHash, expected = f.AfterHash }), note = "復旧完了までStudio・Workerを起動しないでください。" };
            CliPlan.Require(action == "rollback", "INVALID_ACTION", "actionはinspect/rollbackです。");
            using (ctx.Work(true))
            {
                CliPlan.Require(j.State != "committed", "ALREADY_COMMITTED", "正常完了した適用は復旧ロールバックの対象外です。");
                Rollback(ctx, j); j.State = "rolled_back"; JsonSupport.Write(journalPath, j); return new { j.ApplyId, j.State };
            }
        }
    }
}
