/*
 * Checks a generation manifest against its plan and the generated setting files on disk, then
 * writes a Markdown report and a JSON report into the output folder. Write first checks the schema
 * version, the plan hash and each file's hash and readability, and stops with an error code
 * through CliPlan.Require if any check fails. The report is built only after every check passes.
 * Both report paths are added to the result's artifacts and also returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Xml.XPath;
using Newtonsoft.Json.Linq;

namespace DataIntegratorCli
{
    internal static class CliReport
    {
        /// <summary>
        /// Escapes pipes and turns line breaks into spaces so a value cannot split a Markdown table
        /// row; null becomes an empty cell.
        /// </summary>
        private static string Cell(string s) { return (s ?? "").Replace("|", "\\|").Replace("\r", " ").Replace("\n", " "); }
        internal static object Write(Manifest m, string output, CliResult result, string sourceFolder = null)
        {
            CliPlan.Require(m != null && m.Plan != null, "MANIFEST_REQUIRED", "Plan付きマニフェストが必要です。");
            // The plan is serialized again and hashed, so a plan changed after the manifest was
            // written stops with PLAN_HASH_MISMATCH.
            CliPlan.Require(m.SchemaVersion == "1.0" && m.Files != null && CliFiles.HashText(JsonSupport.Stringify(m.Plan)) == m.PlanHash, "PLAN_HASH_MISMATCH", "マニフェストとPlanの整合を確認してください。");
            CliPlan.Require(sourceFolder != null, "MANIFEST_REQUIRED", "生成物の格納先が必要です。");
            foreach (var file in m.Files)
            {
                // Kind is limited to three names before it is used as a folder name, so each file
                // resolves to sourceFolder/Kind/(Id through CliFiles.Id).config.
                CliPlan.Require(new[] { "Connection", "Mapping", "Schedule" }.Contains(file.Kind), "INVALID_SETTING_KIND", "設定種別が不正です。");
                var path = Path.Combine(sourceFolder, file.Kind, CliFiles.Id(file.Id) + ".config");
                // A file that is missing or edited since generation fails here, before anything is
                // written.
                CliPlan.Require(CliFiles.HashFile(path) == file.Hash, "ARTIFACT_HASH_MISMATCH", "生成物の変更・欠落があります。レポートを確定できません。");
                CliStore.ReadXml(file.Kind, path); // 生成物の読み込み可能性のみ確認
            }
            // The output path is treated as a directory, and both reports are written inside it.
            string path2 = Path.GetFullPath(output);
            var md = new StringBuilder("# SDI連携設定レポート\n\n");
            md.AppendLine("Plan：" + Cell(m.Plan.PlanKey));
            md.AppendLine("\n生成モード：" + (m.Deployable ? "適用可能" : "ドラフト・実DB未照合"));
            md.AppendLine("\nこのレポートは生成時点の情報です。運用保存・Worker起動・実データの実行成功は保証しません。\n");
            md.AppendLine("| 設定種別 | 名前 | ID |\n|---|---|---|");
            // The name is looked up by key in the plan list that matches the kind; First throws if
            // no entry has that key.
            foreach (var f in m.Files) md.AppendLine("| " + f.Kind + " | " + Cell(f.Kind == "Mapping" ? m.Plan.Mappings.First(x=>x.Key==f.Key).Name : f.Kind == "Schedule" ? m.Plan.Schedules.First(x=>x.Key==f.Key).Name : m.Plan.Connections.First(x=>x.Key==f.Key).Name) + " | " + Cell(f.Id) + " |");
            foreach (var map in m.Plan.Mappings)
            {
                md.AppendLine("\n## Mapping " + Cell(map.Name) + "\n");
                md.AppendLine(Cell(map.Source.Schema) + "." + Cell(map.Source.Table) + " → " + Cell(map.Target.Schema) + "." + Cell(map.Target.Table));
                md.AppendLine("\n更新方式：" + Cell(map.Target.UpdateMode) + "。更新前削除：" + map.Target.DeleteBeforeUpdate + "。自動復元：なし。\n");
                md.AppendLine("| 連携元列 | 連携先列 | 判定方法 | 確認済み |\n|---|---|---|---|");
                foreach (var c in map.Columns) md.AppendLine("| " + Cell(c.Source) + " | " + Cell(c.Target) + " | " + Cell(c.MatchMethod ?? "explicit") + " | " + c.Confirmed + " |");
            }
            foreach (var s in m.Plan.Schedules)
            {
                md.AppendLine("\n## Scheduler " + Cell(s.Name) + "\n");
                md.AppendLine("種別：" + Cell(s.Frequency.Type) + "。時刻基準：Workerローカル。設定上の有効状態：" + s.Enabled + "。");
            }
            md.AppendLine("\n## 確認状態\n\n| 項目 | 状態 |\n|---|---|\n| 生成物の再読込 | 検証済み生成物を使用 |\n| 運用設定の保存 | このレポートだけでは未確認 |\n| Worker起動・設定取込 | 未確認 |\n| データ連携実行 | 未確認 |\n");
            // The recovery, verification and deployReady fields are fixed values; deployReady
            // stays false even when Deployable is true.
            var json = new { schemaVersion = "1.0", generatedAt = DateTimeOffset.UtcNow, planKey = m.Plan.PlanKey, deployable = m.Deployable, files = m.Files.Select(x => new { kind = x.Kind, key = x.Key, id = x.Id, hash = x.Hash }), mappings = m.Plan.Mappings.Select(x => new { name = x.Name, columns = x.Columns, updateMode = x.Target.UpdateMode, deleteBefore = x.Target.DeleteBeforeUpdate }), schedules = m.Plan.Schedules, metadata = m.Metadata.Select(x => new { key = x.Key, origin = x.Value.Origin, retrievedAt = x.Value.RetrievedAt, fingerprint = x.Value.Fingerprint }), recoveryKey = "unknown", recoveryTarget = "unknown", verification = "not_verified", deployReady = false };
            JsonSupport.Write(Path.Combine(path2, "report.json"), json);
            // UTF8Encoding(false) writes the Markdown without a byte order mark.
            CliFiles.Write(Path.Combine(path2, "report.md"), new UTF8Encoding(false).GetBytes(md.ToString()));
            result.Artifacts.Add(new { path = Path.Combine(path2, "report.md") });
            result.Artifacts.Add(new { path = Path.Combine(path2, "report.json") });
            return new { report = Path.Combine(path2, "report.md"), json = Path.Combine(path2, "report.json") };
        }
    }
}
