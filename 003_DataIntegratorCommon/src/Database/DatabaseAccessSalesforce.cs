/*
 * Reads from and writes to Salesforce as one of the program's database back ends, calling the REST
 * and Bulk API 2.0 endpoints through HttpWebRequest. The entry points that contact Salesforce log
 * in first when no access token is held. Every service URL is built from the instance URL that
 * login returns, so Login must run before any URL is formed. Reads go page by page through /query
 * and /search JSON responses, or through a Bulk query job whose CSV results a small hand-written
 * reader parses. Writes turn a DataTable plus a column mapping into a CSV, run it as a Bulk ingest
 * job and hand back the job's success and failure CSVs for SaveReultFile to write.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorStudio.Common;
using FluentFTP;
using MailKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.AccessControl;
using System.Runtime.Caching;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using static DataIntegratorCommon.Common.CommonEnums;
using static System.Net.WebRequestMethods;

namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Holds one access token and one instance URL per instance. Login fills them on first use, and
    /// every later request from this instance reuses that session.
    /// </summary>
    public class DatabaseAccessSalesforce : DatabaseAccess
    {
        /// <summary>
        /// Name of the record-id field. It marks the pseudo primary key in describe output, is the
        /// first source column GetIdColumnName looks for, and is the first CSV header of update
        /// jobs.
        /// </summary>
        public const string SalesForceIDColumnName = "Id";
        // ---- Salesforce 列型（文字列の種別）----
        public enum SalesforceFieldType
        {
            Text = 0,      // string, email, phone 他
            Number = 1,    // double/int/percent/currency…
            Date = 2,      // date ("yyyy-MM-dd")
            DateTime = 3,  // datetime ("yyyy-MM-dd'T'HH:mm:ss.fffK")
            Time = 4,      // time ("HH:mm:ss.fff")
            Checkbox = 5,  // boolean ("true"/"false")
        }

        // ★内部プロパティ（クラスメンバー）
        private string accessToken = string.Empty;
        /// <summary>
        /// Together with accessToken, this field is empty until Login runs. GetServiceBaseUrl
        /// prefixes it to every service path, and SelectData prefixes it to a relative
        /// nextRecordsUrl, so it must be set before either runs.
        /// </summary>
        private string instanceUrl = string.Empty;
        /// <summary>
        /// Counts retries after the first attempt. A request that keeps getting 429 or 5xx is
        /// therefore sent at most four times, with waits of 1, 2 and 4 seconds between the
        /// attempts.
        /// </summary>
        private const int MaxRetryCount = 3; // 再試行回数を定義
        /// <summary>
        /// Starting maxRecords for Bulk query result pages. Bulk2_AppendQueryResultsToTable then
        /// halves or doubles it per chunk, staying within 2000 to 50000.
        /// </summary>
        private const int BulkApiMaxRecords = 10000; // GZip推奨サイズ

        public DatabaseAccessSalesforce(System.Data.Common.DbConnection dbConn)
            : base(dbConn)
        {

        }
        public DatabaseAccessSalesforce(System.Data.Common.DbConnection dbConn, CommonEnums.DatabaseType dbType)
        : base(dbConn, dbType)
        {

        }

        /// <summary>
        /// Succeeds exactly when Login returns without throwing, and leaves the token and instance
        /// URL set for later calls.
        /// </summary>
        public override void ConnectionTest()
        {
            // このメソッドを呼び出すとログインしてアクセストークンとインスタンスURLを取得する
            Login();
        }

        /// <summary>
        /// Fills lstColumns from the sObject describe call, one entry per named field, with the raw
        /// type name, a NOT NULL flag and a pseudo primary-key flag. The list is emptied first. An
        /// empty HTTP body leaves it empty and returns without error; a non-2xx status with a body
        /// throws.
        /// </summary>
        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            // A null or unnamed tableInfo is rejected before any network call, because the name is
            // spliced into the describe URL.
            if (tableInfo == null || string.IsNullOrEmpty(tableInfo.TableName))
            {
                throw new ArgumentException("tableInfo.TableName が指定されていません。");
            }

            // A null list is replaced through ref, so callers may pass null. An existing list is
            // reused and cleared.
            if (lstColumns == null)
            {
                lstColumns = new List<TableColumnInfo>();
            }
            else
            {
                lstColumns.Clear();
            }
            if (string.IsNullOrEmpty(accessToken))
            {
                Login();
            }

            // sObject describe を /services/data/vXX/sobjects/{ObjectName}/describe で取得
            string describeUrl =
                GetServiceBaseUrl(SalesforceConfig).TrimEnd('/') +
                "/sobjects/" +
                tableInfo.TableName +
                "/describe";

            // 標準 REST API → GET
            HttpStatusCode statusCode;
            byte[] bytes = ExecuteRequest(describeUrl, "GET", null, accessToken, null, out statusCode);

            // The empty-body check runs before the status check, so an error response with no body
            // returns quietly instead of throwing.
            if (bytes == null || bytes.Length == 0)
            {
                Console.WriteLine("Salesforce カラム情報の取得に失敗しました。（空レスポンス）");
                return;
            }

            string json = System.Text.Encoding.UTF8.GetString(bytes);

            if ((int)statusCode < 200 || (int)statusCode >= 300)
            {
                Console.WriteLine("Salesforce describe API エラー: " + (int)statusCode);
                Console.WriteLine(json);
                throw new Exception("Salesforce describe API エラー: " + (int)statusCode + " 応答: " + json);
            }

            // The describe JSON must carry a top-level fields array. Anything else is treated as a
            // format error, with the full response in the message.
            JToken fieldsToken = JObject.Parse(json)["fields"];
            if (fieldsToken == null || fieldsToken.Type != JTokenType.Array)
            {
                throw new Exception("Salesforce describe 応答形式が想定外です: " + json);
            }

            JArray fields = (JArray)fieldsToken;

            // All pseudo-key columns share one key name built from the object name; for example,
            // Account gives Account_PK.
            string pkName = tableInfo.TableName + "_PK";

            foreach (JToken f in fields)
            {
                JObject fo = f as JObject;
                if (fo == null)
                {
                    continue;
                }

                string fieldName = (string)fo["name"];
                if (string.IsNullOrEmpty(fieldName))
                {
                    continue;
                }

                string typeName = (string)fo["type"];

                // nillable=false は NOT NULL 相当とみなす
                bool isNotNull = !(((bool?)fo["nillable"]) ?? true);

                // Salesforce には厳密な PK 情報がないため、以下を擬似的な PK とする：
                //   - Id: レコード ID（型は "id" になる）
                //   - idLookup = true / unique = true のフィールド
                bool isIdField = string.Equals(fieldName, SalesForceIDColumnName, StringComparison.OrdinalIgnoreCase);
                // A missing idLookup or unique flag counts as false. A field is therefore key-like
                // only when it is Id or has one of these flags explicitly set to true.
                bool idLookup = ((bool?)fo["idLookup"]) ?? false;
                bool unique = ((bool?)fo["unique"]) ?? false;

                // Several columns can be marked Pk at once, for example Id together with every
                // unique field.
                bool isPkLike = isIdField || idLookup || unique;

                TableColumnInfo column = new TableColumnInfo();
                column.ColumnName = fieldName;
                column.ColumnType = typeName;
                column.NotNull = isNotNull;
                if (isPkLike)
                {
                    column.Pk = true;
                    column.PKName = pkName;
                }

                lstColumns.Add(column);
            }
        }

        /// <summary>
        /// Lists sObjects from /sobjects and keeps only those whose queryable flag is true; a
        /// missing flag excludes the object. Every entry has no schema and IsView false, whatever
        /// includeViews and showAllSchemas say.
        /// </summary>
        public override void GetTableList(ref List<TableInfo> lstTables, bool includeViews, bool showAllSchemas)
        {
            if (lstTables == null)
            {
                lstTables = new List<TableInfo>();
            }
            else
            {
                lstTables.Clear();
            }
            if (string.IsNullOrEmpty(accessToken))
            {
                Login();
            }

            // sObject 一覧は /services/data/vXX/sobjects
            string sobjectsUrl = GetServiceBaseUrl(SalesforceConfig).TrimEnd('/') + "/sobjects";

            HttpStatusCode statusCode;
            byte[] bytes = ExecuteRequest(sobjectsUrl, "GET", null, accessToken, null, out statusCode);

            // Same ordering as the describe call: an empty body returns with the cleared list
            // before the status is checked.
            if (bytes == null || bytes.Length == 0)
            {
                Console.WriteLine("Salesforce オブジェクト一覧の取得に失敗しました。（空レスポンス）");
                return;
            }

            string json = System.Text.Encoding.UTF8.GetString(bytes);

            if ((int)statusCode < 200 || (int)statusCode >= 300)
            {
                Console.WriteLine("Salesforce sobjects API エラー: " + (int)statusCode);
                Console.WriteLine(json);
                throw new Exception("Salesforce sobjects API エラー: " + (int)statusCode + " 応答: " + json);
            }

            // 返却 JSON から照会可能な sObject 名を抽出する
            JObject top = JObject.Parse(json);

            JToken sobjectsToken = top["sobjects"];
            if (sobjectsToken == null || sobjectsToken.Type != JTokenType.Array)
            {
                throw new Exception("Salesforce sobjects 応答形式が想定外です: " + json);
            }

            foreach (var info in (JArray)sobjectsToken)
            {
                if (info is JObject jobj)
                {
                    string name = (string)jobj["name"];
                    if (!string.IsNullOrEmpty(name))
                    {
                        // The comparison is against a nullable true, so a null or false flag both
                        // skip the object.
                        if (((bool?)jobj["queryable"]) == true)
                        {
                            TableInfo table = new TableInfo();
                            table.SchemaName = null;
                            table.TableName = name;
                            table.IsView = false;
                            lstTables.Add(table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs SOQL or SOSL over REST and loads every result into one string-typed DataTable named
        /// SalesforceTable, replacing any tables rsResult held. SOSL (text starting with FIND) is
        /// fetched in one request. SOQL follows nextRecordsUrl until done, and each page is retried
        /// on 429, 5xx and network errors.
        /// </summary>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            if (rsResult == null) throw new ArgumentNullException(nameof(rsResult));

            if (string.IsNullOrWhiteSpace(sSelect))
                throw new ArgumentException("SOQL/SOSL is empty.", nameof(sSelect));

            if (string.IsNullOrEmpty(accessToken))
                Login();

            // 既存DataTableは全クリア
            rsResult.Tables.Clear();
            // Constraints are switched off so that string rows load without key or constraint
            // checks.
            rsResult.CaseSensitive = false;
            rsResult.EnforceConstraints = false;


            // search結果は一括で取得する（ページングなし）
            string url = GetQueryOrSearchUrl(SalesforceConfig, sSelect);

            // This uses the same FIND test as GetQueryOrSearchUrl, so url already points at
            // /search here.
            if (sSelect.TrimStart().StartsWith("FIND", StringComparison.OrdinalIgnoreCase))
            {
                // search APIはGetのみ対応（URLに含める）
                string reqUrl = url + "?q=" + Enc(sSelect);

                HttpStatusCode status;
                var bytes = ExecuteRequestWithRetry(reqUrl, "GET", null, accessToken, null, MaxRetryCount, out status);

                string json = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);

                if ((int)status < 200 || (int)status >= 300)
                    throw new Exception("Salesforce API エラー: " + (int)status + " 応答: " + json);

                var objRows = ParseSalesforceObjectsDynamically(json);
                // ConvertListToDataSet builds its columns only from the first record's keys, so
                // values under keys absent from that record are dropped.
                ConvertListToDataSet(rsResult, objRows, "SalesforceTable");

                // ConvertListToDataSet always adds one table, even when there are no records, so
                // Tables[0] exists here.
                iRecordCount = rsResult.Tables.Count > 0 ? rsResult.Tables[0].Rows.Count : 0;
                return;
            }

            // ---- DataTable を事前作成（スキーマを後から補完できる形にする）----
            var dt = new DataTable("SalesforceTable") { CaseSensitive = false };
            // BeginLoadData suspends notifications, index upkeep and constraints while pages
            // stream in. The finally block ends it even when a page fails.
            dt.BeginLoadData();
            rsResult.Tables.Add(dt);

            try
            {
                // ★ url は "base/query"（query固定）
                string reqUrl = url + "?q=" + Enc(sSelect);

                // schemaFilled stays false across pages that return no records, so the first page
                // with a record defines the columns.
                bool schemaFilled = false;
                List<string> observedColumns = null;

                while (true)
                {
                    HttpStatusCode status;
                    var bytes = ExecuteRequestWithRetry(reqUrl, "GET", null, accessToken, null, MaxRetryCount, out status);
                    string json = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);

                    if ((int)status < 200 || (int)status >= 300)
                        throw new Exception("Salesforce API エラー: " + (int)status + " 応答: " + json);

                    // レスポンス（1ページ分）を既存パーサで行に変換
                    var pageRows = ParseSalesforceObjectsDynamically(json);

                    // ---- スキーマ補完：最初にレコードのあるページをスキーマソースにする ----
                    if (!schemaFilled)
                    {
                        observedColumns = new List<string>();

                        // Column order follows the first record's key order, and every column is
                        // typed string.
                        if (pageRows != null && pageRows.Count > 0)
                        {
                            foreach (var key in pageRows[0].Keys)
                            {
                                if (string.IsNullOrEmpty(key)) continue;
                                if (!dt.Columns.Contains(key))
                                {
                                    dt.Columns.Add(key, typeof(string));
                                    observedColumns.Add(key);
                                }
                            }

                            schemaFilled = true;
                        }
                    }
                    else if (pageRows != null && pageRows.Count > 0)
                    {
                        // ---- 後続ページで未知キーが出た場合も列追加 ----
                        foreach (var key in pageRows[0].Keys)
                        {
                            // Only the first record of each later page is checked. A key that
                            // first appears in some other record of that page gets no column, and
                            // its value is dropped below.
                            if (string.IsNullOrEmpty(key)) continue;
                            if (!dt.Columns.Contains(key))
                            {
                                dt.Columns.Add(key, typeof(string));
                                if (observedColumns != null)
                                {
                                    observedColumns.Add(key);
                                }
                            }
                        }
                    }

                    // ---- 行追加 ----
                    if (pageRows != null && pageRows.Count > 0)
                    {
                        foreach (var rec in pageRows)
                        {
                            DataRow row = dt.NewRow();

                            foreach (var kv in rec)
                            {
                                // Keys without a matching column are ignored rather than added,
                                // and null values become DBNull.
                                if (dt.Columns.Contains(kv.Key))
                                    row[kv.Key] = kv.Value == null ? (object)DBNull.Value : kv.Value;
                            }

                            dt.Rows.Add(row);
                        }
                    }

                    // done を確認して終了 or nextRecordsUrl へ
                    JObject top = JObject.Parse(json);
                    // A missing done flag counts as finished, so a response without it ends the
                    // loop after one page.
                    bool done = ((bool?)top["done"]) ?? true;
                    if (done) break;

                    string next = (string)top["nextRecordsUrl"];
                    if (string.IsNullOrEmpty(next)) break;

                    // A relative path is joined to instanceUrl; a value already starting with http
                    // is used as it is.
                    reqUrl = next.StartsWith("http", StringComparison.OrdinalIgnoreCase)
                        ? next
                        : instanceUrl.TrimEnd('/') + next;
                }

                // The count is the number of rows actually loaded across all pages, not the
                // server's totalSize.
                iRecordCount = dt.Rows.Count;
            }
            finally
            {
                dt.EndLoadData();
            }
        }

        /// <summary>
        /// Wraps the header-less ExecuteRequest with exponential backoff. A 2xx returns at once,
        /// and 429 or 5xx is retried while attempt is below maxRetry. Other statuses, 4xx included,
        /// return the body so the caller can build its own error. WebException and IOException are
        /// also retried and rethrown once retries run out. With maxRetry 3 the waits are 1 s, 2 s
        /// and 4 s, and the fourth result is returned whatever it is.
        /// </summary>
        private byte[] ExecuteRequestWithRetry(
            string url, string method, string contentType, string accessToken, byte[] body,
            int maxRetry, out HttpStatusCode statusCode)
        {
            int attempt = 0;
            int delayMs = 1000; // 1s→2s→4s…(最大15秒)

            while (true)
            {
                try
                {
                    // 既存の ExecuteRequest を利用（statusCodeで判定）
                    var bytes = ExecuteRequest(url, method, contentType, accessToken, body, out statusCode);
                    int sc = (int)statusCode;

                    if (sc >= 200 && sc < 300)
                        return bytes; // 成功

                    // Once retries are exhausted, a 429 or 5xx falls into the else branch and is
                    // returned rather than thrown; the caller's status check then raises it.
                    if ((sc == 429 || (sc >= 500 && sc <= 599)) && attempt < maxRetry)
                    {
                        // 再試行対象（429/5xx）
                    }
                    else
                    {
                        return bytes; // 再試行不要（4xxなど）
                    }
                }
                catch (WebException)
                {
                    // ExecuteRequest lets a WebException escape only when there was no HTTP
                    // response at all, so this branch covers connection-level failures.
                    if (attempt >= maxRetry) throw;
                    // ネットワークエラーも再試行
                    statusCode = 0;
                }
                catch (IOException)
                {
                    if (attempt >= maxRetry) throw;
                    statusCode = 0;
                }

                Thread.Sleep(delayMs);
                // Doubling is capped at 15 s. With the default three retries the waits reach only
                // 4 s, so the cap is never hit.
                delayMs = Math.Min(delayMs * 2, 15_000);
                attempt++;
            }
        }

        // 大容量データを Bulk API 2.0 の Query Job で効率的に取得する
        public void SelectBigData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            // Runs the query as a Bulk API 2.0 query job: create it, wait for JobComplete, then
            // page the CSV results into one string-typed table. rsResult is reset the same way as
            // in SelectData, and the count is the number of rows loaded.
            if (rsResult == null) throw new ArgumentNullException(nameof(rsResult));
            if (string.IsNullOrWhiteSpace(sSelect)) throw new ArgumentException("SOQL is empty.", nameof(sSelect));

            // SOSL (FIND ...) は Bulk Query Job 非対応 → 明示的に拒否
            if (sSelect.TrimStart().StartsWith("FIND", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("SelectBigData(Bulk Query) does not support SOSL (FIND ...). Use SelectData (REST /search) for SOSL.");

            if (string.IsNullOrEmpty(accessToken))
                Login();

            // DataSet / DataTable 初期化（既存挙動を踏襲）
            rsResult.Tables.Clear();
            rsResult.CaseSensitive = false;
            rsResult.EnforceConstraints = false;

            var dt = new DataTable("SalesforceTable") { CaseSensitive = false };
            dt.BeginLoadData();
            rsResult.Tables.Add(dt);

            try
            {
                // Bulk Query Job は SOQL のみ
                string baseUrl = GetServiceBaseUrl(SalesforceConfig).TrimEnd('/');
                string jobId = Bulk2_CreateQueryJob(baseUrl, sSelect);
                // Polls every 2 s and throws a TimeoutException after 60 minutes of waiting.
                Bulk2_WaitQueryJobComplete(baseUrl, jobId, pollMs: 2000, timeoutMs: 60 * 60 * 1000); // 60分

                // The header total is summed by the results reader, but the returned count still
                // comes from the table rows.
                long totalByHeader = 0;
                Bulk2_AppendQueryResultsToTable(baseUrl, jobId, dt, out totalByHeader);

                iRecordCount = dt.Rows.Count;
            }
            finally
            {
                dt.EndLoadData();
            }
        }

        /// <summary>
        /// Posts the job definition and returns the new job id. A non-2xx status, or a response
        /// without an id, throws with the body included. The comma delimiter and LF line ending
        /// requested here are the format that ReadCsvRows splits on.
        /// </summary>
        private string Bulk2_CreateQueryJob(string baseUrl, string soql)
        {
            // Create Job
            // POST {instance}/services/data/vXX/jobs/query
            string url = baseUrl + "/jobs/query";

            var jobReq = new JObject
            {
                ["operation"] = "query",      // SOQLベース（SOSLは別扱い）
                ["query"] = soql,
                ["contentType"] = "CSV",
                ["columnDelimiter"] = "COMMA",
                ["lineEnding"] = "LF"
            };

            HttpStatusCode sc;
            // Uses the overload that sends an Accept header and discards the response headers.
            // This call is not retried.
            var bytes = ExecuteRequest(url, "POST", "application/json; charset=UTF-8", accessToken,
                                       System.Text.Encoding.UTF8.GetBytes(jobReq.ToString(Formatting.None)),
                                       "application/json", out sc, out _);

            int code = (int)sc;
            string json = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
            if (code < 200 || code >= 300)
                throw new Exception($"Bulk Query Job作成失敗: {(int)sc} {sc}\n{json}");

            var job = JObject.Parse(json);
            string id = (string)job["id"];
            if (string.IsNullOrEmpty(id))
                throw new Exception("Bulk Query Job 応答に job id がありません: " + json);

            return id;
        }

        /// <summary>
        /// Polls the job state until JobComplete, and throws on Failed or Aborted. Any other state
        /// sleeps pollMs and polls again. The timeout is checked before each poll, so the total
        /// wait can exceed timeoutMs by up to one poll interval plus one request.
        /// </summary>
        private void Bulk2_WaitQueryJobComplete(string baseUrl, string jobId, int pollMs, int timeoutMs)
        {
            string url = baseUrl + "/jobs/query/" + jobId;
            var sw = Stopwatch.StartNew();

            while (true)
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("Bulk Query Job timeout: jobId=" + jobId);

                HttpStatusCode sc;
                WebHeaderCollection headers;
                var bytes = ExecuteRequestWithRetry(url, "GET", null, accessToken, null, accept: "application/json",
                                                   maxRetry: MaxRetryCount, statusCode: out sc, responseHeaders: out headers);

                int code = (int)sc;
                string json = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
                if (code < 200 || code >= 300)
                    throw new Exception($"Bulk Query Job状態取得失敗: {(int)sc} {sc}\n{json}");

                var s = JObject.Parse(json);
                // The state comparison ignores case. A missing state is null and simply keeps the
                // loop polling.
                string state = s["state"]?.ToString();

                if (string.Equals(state, "JobComplete", StringComparison.OrdinalIgnoreCase))
                    return;

                if (string.Equals(state, "Failed", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(state, "Aborted", StringComparison.OrdinalIgnoreCase))
                {
                    string err = s["errorMessage"]?.ToString();
                    throw new Exception("Bulk Query Job失敗: " + state + " - " + err);
                }

                Thread.Sleep(pollMs);
            }
        }

        // Results は Accept: text/csv で、Locator / maxRecords で分割取得
        // total はレスポンスヘッダの Sforce-NumberOfRecords
        private void Bulk2_AppendQueryResultsToTable(string baseUrl, string jobId, DataTable table, out long totalRecordsByHeader)
        {
            // Pulls result chunks by locator and appends their rows to table. Each chunk is a full
            // CSV with its own header line: the first chunk's header fixes the schema, and each
            // chunk's first line is skipped. Rows are matched to columns by position only.
            totalRecordsByHeader = 0;

            // A null locator means the first page. Later pages pass the Sforce-Locator value from
            // the previous response.
            string locator = null;
            bool headerInitialized = false;
            List<string> headerCols = null;

            // 動的maxRecords
            int maxRecords = BulkApiMaxRecords;

            while (true)
            {
                string url = baseUrl + "/jobs/query/" + jobId + "/results";

                var qs = new List<string>();
                if (!string.IsNullOrEmpty(locator)) qs.Add("locator=" + Enc(locator));
                qs.Add("maxRecords=" + maxRecords.ToString());

                url += "?" + string.Join("&", qs);

                HttpStatusCode sc;
                WebHeaderCollection headers;
                var bytes = ExecuteRequestWithRetry(
                    url, "GET", null, accessToken, null,
                    accept: "text/csv",
                    maxRetry: MaxRetryCount,
                    statusCode: out sc,
                    responseHeaders: out headers);

                int code = (int)sc;
                if (code < 200 || code >= 300)
                {
                    string err = bytes == null ? "" : Encoding.UTF8.GetString(bytes);
                    throw new Exception($"Bulk Query 結果取得失敗: {(int)sc} {sc}\n{err}");
                }

                // A 2xx with an empty body is taken as the end of the results.
                if (bytes == null || bytes.Length == 0)
                    break;

                // 件数（Sforce-NumberOfRecords）
                string hdrNum = headers?["Sforce-NumberOfRecords"];
                // Totals are summed over chunks; an absent or non-numeric header adds nothing.
                if (!string.IsNullOrEmpty(hdrNum) && long.TryParse(hdrNum, out long n))
                    totalRecordsByHeader += n;

                // 次ページ
                string nextLocator = headers?["Sforce-Locator"];

                // サイズベースでmaxRecords調整（近似）
                //   目安：
                //   - 理想は 1チャンク 5～50MB くらいに収める
                //   - ここでは「maxRecordsを大きくしすぎない」ためのガードを入れる（危険なら小さくする）
                int chunkBytes = bytes.Length;

                // Tunes the next request from this chunk's size. Over 50 MB halves maxRecords, not
                // below 2000; under 5 MB doubles it, not above 50000. Example: starting at 10000,
                // a 3 MB chunk makes the next request ask for 20000, and a later 60 MB chunk at
                // 20000 brings it back to 10000.
                if (chunkBytes > 50 * 1024 * 1024 && maxRecords > 2000)
                {
                    // 50MB超え → fetch粒度を下げる
                    maxRecords = Math.Max(2000, maxRecords / 2);
                }
                else if (chunkBytes < 5 * 1024 * 1024 && maxRecords < 50000)
                {
                    // 5MB未満 → fetch粒度を上げる
                    maxRecords = Math.Min(50000, maxRecords * 2);
                }

                // CSV文字コードをレスポンスヘッダから優先
                Encoding enc = GetEncodingFromHeaders(headers) ?? Encoding.UTF8;

                // ReadCsvRows leaves this stream open, so it is disposed here once the chunk has
                // been enumerated. If the bytes start with a byte-order mark, the reader may
                // switch away from enc.
                using (var ms = new MemoryStream(bytes))
                {
                    bool isFirstChunk = true;

                    // ReadCsvRows is lazy, so rows are parsed and added one at a time from the
                    // in-memory chunk.
                    foreach (var row in ReadCsvRows(ms, enc))
                    {
                        // The first line of each chunk is treated as a header and never becomes a
                        // data row, whether or not IsSameHeader matches it.
                        if (isFirstChunk)
                        {
                            isFirstChunk = false;

                            // The schema is set once per call. If table already has columns, they
                            // are kept, and clashing header names get numeric suffixes from
                            // EnsureTableSchema.
                            if (!headerInitialized)
                            {
                                // 初回チャンク：ヘッダ決定 & テーブルスキーマ確定
                                var header = row.ToList();
                                headerCols = NormalizeHeaders(header);
                                EnsureTableSchema(table, headerCols);
                                headerInitialized = true;
                            }
                            else if (headerCols != null && IsSameHeader(row, headerCols))
                            {
                                // 2回目以降のチャンクのヘッダ行
                            }

                            // 各チャンクの先頭行はヘッダ行としてスキップ
                            continue;
                        }

                        var dr = table.NewRow();

                        // Cells beyond the column count are dropped, and columns past a short row
                        // stay DBNull; for example, a 3-cell row in a 5-column table fills columns
                        // 0 to 2.
                        int maxCols = Math.Min(row.Length, table.Columns.Count);
                        for (int i = 0; i < maxCols; i++)
                        {
                            // Parsed cells are never null, so empty CSV fields are stored as empty
                            // strings, not DBNull.
                            dr[i] = (object)row[i] ?? DBNull.Value;
                        }

                        table.Rows.Add(dr);
                    }
                }

                // Besides an absent header, the literal text null (in any case) also means there
                // is no next page.
                if (string.IsNullOrEmpty(nextLocator) || string.Equals(nextLocator, "null", StringComparison.OrdinalIgnoreCase))
                    break;

                locator = nextLocator;
            }
        }

        /// <summary>
        /// 行が初回のヘッダ行と一致しているかを判定する。
        /// 列数と正規化後の列名で突き合わせる。
        /// </summary>
        private bool IsSameHeader(string[] row, List<string> headerColsNormalized)
        {
            // Row cells are normalized the same way as the stored header, so a leading BOM or
            // padding does not cause a mismatch. The name comparison itself is ordinal and
            // case-sensitive; for example, cells ' Id','Name' match a stored header of Id, Name.
            if (row == null || headerColsNormalized == null) return false;

            // 列数が違えば別物
            if (row.Length != headerColsNormalized.Count) return false;

            // 列名一致（Normalize＋大小は区別）
            for (int i = 0; i < row.Length; i++)
            {
                string r = NormalizeHeader(row[i]);
                string h = headerColsNormalized[i];

                if (!string.Equals(r, h, StringComparison.Ordinal))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Adds one string column per header, in order. Blank headers get the name Column, and
        /// duplicates get _2, _3 and so on, checked without regard to case against both the table
        /// and the names added in this call. Example: headers Id, id and a blank become Id, id_2
        /// and Column.
        /// </summary>
        private void EnsureTableSchema(DataTable table, IList<string> normalizedHeaders)
        {
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var h in normalizedHeaders)
            {
                // ヘッダは正規化済み
                string colName = string.IsNullOrEmpty(h) ? "Column" : h;

                // 重複回避
                string actualName = colName;
                int n = 2;
                while (table.Columns.Contains(actualName) || added.Contains(actualName))
                {
                    actualName = colName + "_" + n;
                    n++;
                }

                if (!table.Columns.Contains(actualName))
                    table.Columns.Add(actualName, typeof(string));

                added.Add(actualName);
            }
        }

        /// <summary>
        /// Minimal CSV reader that yields each record as a string array. Fields split on commas
        /// outside quotes, records end at LF, and a doubled quote inside quotes is one literal
        /// quote. A quote opens quoted mode anywhere outside quotes, even mid-field, and line
        /// breaks inside quotes stay in the field. Example: the line a,"b,""c""" yields the fields
        /// a and b,"c".
        /// </summary>
        private IEnumerable<string[]> ReadCsvRows(Stream stream, Encoding enc)
        {
            // leaveOpen keeps the caller's stream alive when this reader is disposed at the end of
            // enumeration. The BOM flag lets a byte-order mark override enc.
            using (var sr = new StreamReader(stream, enc, detectEncodingFromByteOrderMarks: true, bufferSize: 64 * 1024, leaveOpen: true))
            {
                var row = new List<string>();
                var sb = new StringBuilder();
                bool inQuotes = false;

                while (true)
                {
                    int ci = sr.Read();
                    // At end of input, any pending field or row is emitted. Input ending in LF has
                    // nothing pending and stops, and a lone empty field is dropped so that no
                    // blank trailing row appears.
                    if (ci < 0)
                    {
                        // flush last
                        if (row.Count == 0 && sb.Length == 0)
                            break;

                        row.Add(sb.ToString());
                        // 空行の最後
                        if (row.Count == 1 && row[0].Length == 0)
                            break;

                        yield return row.ToArray();
                        break;
                    }

                    char c = (char)ci;

                    if (inQuotes)
                    {
                        if (c == '"')
                        {
                            // double quote?
                            if (sr.Peek() == '"')
                            {
                                sr.Read();
                                sb.Append('"');
                            }
                            else
                            {
                                inQuotes = false;
                            }
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        continue;
                    }

                    if (c == '"')
                    {
                        inQuotes = true;
                        continue;
                    }

                    if (c == ',')
                    {
                        row.Add(sb.ToString());
                        sb.Length = 0;
                        continue;
                    }

                    // CRLF endings therefore behave like LF, and a bare CR outside quotes
                    // disappears from the data.
                    if (c == '\r')
                    {
                        // ignore; handled by \n
                        continue;
                    }

                    if (c == '\n')
                    {
                        row.Add(sb.ToString());
                        sb.Length = 0;

                        // ToArray copies the fields before row.Clear, so each yielded array stays
                        // intact. A blank line in mid-stream yields a one-element row holding an
                        // empty string.
                        yield return row.ToArray();
                        row.Clear();
                        continue;
                    }

                    sb.Append(c);
                }
            }
        }

        /// <summary>
        /// Null input gives an empty list. Otherwise there is one normalized name per header with
        /// positions kept, so index i still lines up with CSV column i.
        /// </summary>
        private List<string> NormalizeHeaders(IList<string> headers)
        {
            var normalized = new List<string>();
            if (headers == null) return normalized;

            for (int i = 0; i < headers.Count; i++)
            {
                normalized.Add(NormalizeHeader(headers[i]));
            }
            return normalized;
        }

        /// <summary>
        /// Null becomes empty. Surrounding whitespace is trimmed, then one leading U+FEFF is
        /// removed, which covers a BOM that reached the text as a character.
        /// </summary>
        private static string NormalizeHeader(string h)
        {
            if (h == null) return string.Empty;

            // 空白とBOM除去
            h = h.Trim();
            if (h.Length > 0 && h[0] == '\uFEFF')
                h = h.Substring(1);

            return h;
        }

        /// <summary>
        /// Same backoff rules as the other overload, but this one sends an Accept header and passes
        /// the response headers out; the Bulk query code reads Sforce-Locator,
        /// Sforce-NumberOfRecords and Content-Type from them. After a caught exception the headers
        /// are null until the next attempt sets them.
        /// </summary>
        private byte[] ExecuteRequestWithRetry(
            string url,
            string method,
            string contentType,
            string accessToken,
            byte[] body,
            string accept,
            int maxRetry,
            out HttpStatusCode statusCode,
            out WebHeaderCollection responseHeaders)
        {
            int attempt = 0;
            int delayMs = 1000; // 1s→2s→4s…(最大15秒)

            while (true)
            {
                try
                {
                    var bytes = ExecuteRequest(url, method, contentType, accessToken, body, accept, out statusCode, out responseHeaders);
                    int sc = (int)statusCode;

                    if (sc >= 200 && sc < 300)
                        return bytes;

                    if ((sc == 429 || (sc >= 500 && sc <= 599)) && attempt < maxRetry)
                    {
                        // 再試行対象
                    }
                    else
                    {
                        return bytes;
                    }
                }
                catch (WebException)
                {
                    if (attempt >= maxRetry) throw;
                    statusCode = 0;
                    responseHeaders = null;
                }
                catch (IOException)
                {
                    if (attempt >= maxRetry) throw;
                    statusCode = 0;
                    responseHeaders = null;
                }

                Thread.Sleep(delayMs);
                delayMs = Math.Min(delayMs * 2, 15_000);
                attempt++;
            }
        }

        /// <summary>
        /// Returns the Encoding named by the charset parameter of Content-Type. It returns null
        /// when the header, the parameter or the name is missing or not a known encoding, and the
        /// caller then uses UTF-8. Example: text/csv; charset=ISO-8859-1 gives Latin-1, while
        /// charset="utf-8" keeps its quotes, fails to resolve and gives null.
        /// </summary>
        private Encoding GetEncodingFromHeaders(WebHeaderCollection headers)
        {
            try
            {
                string contentType = headers?["Content-Type"];
                if (string.IsNullOrEmpty(contentType)) return null;

                // 例: text/csv; charset=UTF-8
                int idx = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (idx < 0) return null;

                // 8 is the length of charset=, so cs starts at the encoding name.
                string cs = contentType.Substring(idx + 8).Trim();
                // もしセミコロンが続くなら切る
                int sc = cs.IndexOf(';');
                if (sc >= 0) cs = cs.Substring(0, sc).Trim();

                if (string.IsNullOrEmpty(cs)) return null;

                return Encoding.GetEncoding(cs);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sends one HTTP request and returns the whole body as bytes, plus the status and headers.
        /// HTTP error statuses do not throw: the WebException's response is read like a success, so
        /// callers must check statusCode. Only failures with no response, such as connection
        /// errors, are logged and rethrown. Automatic gzip and deflate decompression is on.
        /// </summary>
        private byte[] ExecuteRequest(
            string url, string method, string contentType,
            string accessToken, byte[] body, string accept,
            out HttpStatusCode statusCode, out WebHeaderCollection responseHeaders)
        {
            HttpWebResponse response = null;
            statusCode = 0;
            responseHeaders = null;

            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                if (!string.IsNullOrEmpty(accessToken))
                {
                    request.Headers["Authorization"] = "Bearer " + accessToken;
                }

                request.Method = method;

                if (!string.IsNullOrEmpty(contentType))
                {
                    request.ContentType = contentType;
                }

                if (!string.IsNullOrEmpty(accept))
                {
                    request.Accept = accept;
                }

                // Allows ten minutes both for the response and for each stream read, far above the
                // HttpWebRequest defaults, so slow large chunks are not cut off.
                request.Timeout = 10 * 60 * 1000;
                request.ReadWriteTimeout = 10 * 60 * 1000;
                request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                if (body != null)
                {
                    // ContentLength is set before writing, so the body is sent with a fixed
                    // length.
                    request.ContentLength = body.Length;
                    using (var reqStream = request.GetRequestStream())
                    {
                        reqStream.Write(body, 0, body.Length);
                    }
                }

                try
                {
                    response = request.GetResponse() as HttpWebResponse;
                }
                catch (WebException wex)
                {
                    // Statuses such as 400 or 500 arrive as a WebException that carries the
                    // response. Taking that response lets callers see the error body.
                    response = wex.Response as HttpWebResponse;
                    if (response == null) throw;
                }

                statusCode = response.StatusCode;
                responseHeaders = response.Headers;

                // The response and its stream are disposed only after the body has been fully
                // copied, and this holds for error responses too.
                using (response)
                using (var respStream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    if (respStream != null)
                    {
                        byte[] buf = new byte[8192];
                        int read;
                        while ((read = respStream.Read(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, read);
                        }
                    }

                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        // 大容量用（SelectBigData）に委譲する
        public void SelectData_old20260123(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            // Behaves exactly like SelectBigData, including its rejection of SOSL.
            SelectBigData(sSelect, rsResult, ref iRecordCount);
        }

        /// <summary>
        /// Single-request REST variant: one GET with no retry and no nextRecordsUrl handling, with
        /// the full JSON echoed to the console. The rows are appended as a new table without
        /// clearing rsResult. iRecordCount is set only when rsResult ends up with exactly one
        /// table, which means it held none before.
        /// </summary>
        public void SelectDataOld(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            if (string.IsNullOrEmpty(accessToken))
                Login();

            string sUrl = GetQueryOrSearchUrl(SalesforceConfig, sSelect) + "?q=" + Enc(sSelect);

            // REST API 仕様に合わせて GET
            HttpStatusCode statusCode;
            byte[] resultBytes = ExecuteRequest(sUrl, "GET", null, accessToken, null, out statusCode);

            // An empty body, even with an error status, returns with rsResult and the count
            // unchanged.
            if (resultBytes == null || resultBytes.Length == 0)
            {
                Console.WriteLine("オブジェクト一覧の取得に失敗しました。");
                return;
            }

            string result = System.Text.Encoding.UTF8.GetString(resultBytes);

            // 4xx/5xx が来たら例外に変換して原因を表面化させる
            if ((int)statusCode < 200 || (int)statusCode >= 300)
            {
                Console.WriteLine("Salesforce API エラー: " + (int)statusCode);
                Console.WriteLine(result);
                throw new Exception("Salesforce API エラー: " + (int)statusCode + " 応答: " + result);
            }

            Console.WriteLine("✅ オブジェクト一覧結果（JSON）：");
            Console.WriteLine(result);

            var objRows = ParseSalesforceObjectsDynamically(result);
            var rsMergeWorkDataSet = ConvertListToDataSet(rsResult, objRows, "SalesforceTable");

            if (rsMergeWorkDataSet.Tables.Count == 1)
            {
                iRecordCount = rsMergeWorkDataSet.Tables[0].Rows.Count;
            }
        }

        // Salesforce は SOQL/SOSL の抽出だけを扱い、SQL の実行とバインド付き抽出は持たない。
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            throw new NotSupportedException("Salesforce では SQL の実行はサポートされていません。");
        }

        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
            throw new NotSupportedException("Salesforce ではバインドパラメータ付きの抽出はサポートされていません。");
        }

        /// <summary>
        /// Fetches the full result through SelectData, then copies at most iRecordCount leading
        /// rows into dtResult, so every page is still downloaded. dtResult's rows are cleared but
        /// its columns are kept, and Merge adds any missing string columns. Example: 250 rows
        /// fetched with a limit of 100 copies rows 0 to 99.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            using (DataSet ds = new DataSet())
            {
                int iCount = 0;
                SelectData(sSelect, ds, ref iCount);

                dtResult.Clear();

                // DataSetにデータがない場合は終了
                if (ds.Tables.Count == 0) return;

                DataTable src = ds.Tables[0];

                // iRecordCount が 0 の場合も「全件取得」を意図していると解釈して終了
                if (iRecordCount <= 0)
                {
                    dtResult.Merge(src);
                    return;
                }

                // 取得件数が指定件数以下ならそのまま全件
                if (iCount <= iRecordCount || src.Rows.Count <= iRecordCount)
                {
                    dtResult.Merge(src);
                    return;
                }

                // 元データと同じ構造の一時テーブルを作成
                DataTable temp = src.Clone();

                // 指定件数（最大 iRecordCount 件）だけインポート
                for (int i = 0; i < iRecordCount && i < src.Rows.Count; i++)
                {
                    temp.ImportRow(src.Rows[i]);
                }

                dtResult.Merge(temp);
            }
        }

        /// <summary>
        /// Fills dtResult with columns only, never rows. The query runs with LIMIT 1, and if a
        /// record comes back, each returned field becomes a string column. If the body is empty or
        /// no record comes back, the object's describe supplies typed columns, limited to the
        /// SELECT list when that list can be parsed.
        /// </summary>
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
            if (dtResult == null)
                throw new ArgumentNullException(nameof(dtResult));

            dtResult.Clear();
            dtResult.Columns.Clear();

            if (string.IsNullOrEmpty(accessToken))
                Login();

            string effectiveSql = sSelect ?? string.Empty;

            // LIMIT is appended only when no ' limit ' with a space on each side appears. For
            // example, SELECT Id, Name FROM Account becomes SELECT Id, Name FROM Account LIMIT 1.
            if (effectiveSql.IndexOf(" limit ", StringComparison.OrdinalIgnoreCase) < 0)
            {
                effectiveSql += " LIMIT 1";
            }

            string url = GetQueryOrSearchUrl(SalesforceConfig, effectiveSql) + "?q=" + Enc(effectiveSql);

            HttpStatusCode statusCode;
            byte[] bytes = ExecuteRequest(url, "GET", null, accessToken, null, out statusCode);

            // 空レスポンス時は describe にフォールバック
            if (bytes == null || bytes.Length == 0)
            {
                // Uses the caller's sSelect, not the LIMIT 1 form, so the FROM and SELECT parsing
                // sees the original text.
                string tableName0 = ExtractTableNameFromSoql(sSelect);
                if (!string.IsNullOrEmpty(tableName0))
                {
                    var selectedCols0 = ExtractSelectedColumnsFromSoql(sSelect);
                    FillColumnsFromDescribe(tableName0, dtResult, selectedCols0);
                }
                return;
            }

            string json = System.Text.Encoding.UTF8.GetString(bytes);

            if ((int)statusCode < 200 || (int)statusCode >= 300)
                throw new Exception("Salesforce API エラー: " + (int)statusCode + " 応答: " + json);

            // 既存のパーサで1件分を取得し、列名だけスキーマに使う
            var objRows = ParseSalesforceObjectsDynamically(json); // ← 既存のパーサを使用
            if (objRows != null && objRows.Count > 0)
            {
                // 1行分をスキーマソースにして、列名だけ埋める
                foreach (var kv in objRows[0])
                {
                    if (string.Equals(kv.Key, "attributes", StringComparison.OrdinalIgnoreCase))
                        continue;

                    // Columns taken from a returned record are always string, while the describe
                    // path below gives typed columns. The resulting schema types therefore depend
                    // on whether the object has matching data.
                    if (!dtResult.Columns.Contains(kv.Key))
                        dtResult.Columns.Add(kv.Key, typeof(string));
                }
            }
            else
            {
                // 取得対象がない場合：SOQL から FROM 対象のオブジェクト名を抜いて describe で補完
                string tableName = ExtractTableNameFromSoql(sSelect);
                if (!string.IsNullOrEmpty(tableName))
                {
                    var selectedCols = ExtractSelectedColumnsFromSoql(sSelect);
                    FillColumnsFromDescribe(tableName, dtResult, selectedCols);
                }
            }
        }

        /// <summary>
        /// SOQL から FROM 句のオブジェクト名を抽出する簡易実装。
        /// </summary>
        private string ExtractTableNameFromSoql(string soql)
        {
            // Finds the first ' from ', ignoring case, and returns the text up to the next space
            // in its original case, with a trailing comma removed. Example: SELECT Id FROM Account
            // WHERE Name = 'x' gives Account. The keyword needs a space on each side, so a FROM at
            // the start of a new line gives null.
            if (string.IsNullOrEmpty(soql))
                return null;

            // シンプルに FROM の後ろの単語を拾う
            string lower = soql.ToLowerInvariant();
            int fromIdx = lower.IndexOf(" from ");
            if (fromIdx < 0)
                return null;

            fromIdx += " from ".Length;
            int endIdx = lower.IndexOf(" ", fromIdx);
            string tableName;
            if (endIdx < 0)
            {
                tableName = soql.Substring(fromIdx).Trim();
            }
            else
            {
                tableName = soql.Substring(fromIdx, endIdx - fromIdx).Trim();
            }

            tableName = tableName.TrimEnd(',');
            return tableName;
        }

        /// <summary>
        /// SOQL の SELECT 句からカラム名集合を抽出する簡易実装。
        /// 以下をサポート:
        /// - SELECT a, b FROM ...
        /// - a, b は 'a' または 'a AS alias' の形式
        /// 以下はサポートしない:
        /// - SELECT FIELDS(...)
        /// </summary>
        private ISet<string> ExtractSelectedColumnsFromSoql(string soql)
        {
            // Returns the SELECT-list field names as a case-insensitive set. It returns null when
            // there is no SELECT before FROM or when FIELDS(...) is used, which makes
            // FillColumnsFromDescribe take every field. Each comma-separated item is cut at its
            // first space, so aliases drop out. Example: SELECT Id, Name n, Owner.Name FROM
            // Account gives Id, Name and Owner.Name.
            if (string.IsNullOrEmpty(soql))
                return null;

            string lower = soql.ToLowerInvariant();

            // SELECT と FROM の位置を探す
            int selectIdx = lower.IndexOf("select ");
            int fromIdx = lower.IndexOf(" from ");
            // ToLowerInvariant keeps the string length, so indexes found in lower can be applied
            // to soql.
            if (selectIdx < 0 || fromIdx < 0 || fromIdx <= selectIdx)
                return null;

            int selStart = selectIdx + "select ".Length;
            string selectPart = soql.Substring(selStart, fromIdx - selStart).Trim();

            // FIELDS() で返すモードは限定モードを無効にして
            // フォールバック側（describe）で全カラムを付与する
            if (selectPart.IndexOf("fields(", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return null;
            }

            // ひとまず単純なカンマ区切り想定
            string[] items = selectPart.Split(',');
            var result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim();
                if (item.Length == 0)
                    continue;

                // " AS " や スペース以降を考慮してカラム名部分を切り出し
                int asIdx = item.IndexOf(' ');
                string colName;
                if (asIdx > 0)
                {
                    colName = item.Substring(0, asIdx).Trim();
                }
                else
                {
                    colName = item;
                }

                colName = colName.Trim();
                if (colName.Length == 0)
                    continue;
                if (string.Equals(colName, "attributes", StringComparison.OrdinalIgnoreCase))
                    continue;

                result.Add(colName);
            }

            return result;
        }

        /// <summary>
        /// describe API を使用して指定テーブル（オブジェクト）のカラム情報をスキーマにセットする。
        /// 結果セットが空のときのフォールバック用。
        /// selectedColumns を指定した場合は、そのカラム名だけを対象にする。
        /// </summary>
        private void FillColumnsFromDescribe(string tableName, DataTable dtResult, ISet<string> selectedColumns)
        {
            // スキーマ名なしで tableName のみを指定
            var tableInfo = new TableInfo(null, tableName);

            // Reuses GetTableColumnList, so the describe errors and the empty-response rule apply
            // here as well. Each kept field gets a CLR type from MapSalesforceTypeToClr. Selected
            // names that are not plain field names, such as Owner.Name, match nothing and get no
            // column.
            List<DataIntegratorStudio.Common.TableColumnInfo> columns = new List<DataIntegratorStudio.Common.TableColumnInfo>();
            GetTableColumnList(tableInfo, ref columns);

            foreach (var col in columns)
            {
                if (string.IsNullOrEmpty(col.ColumnName))
                    continue;

                // 選択カラム限定モードの場合は、指定されたカラムのみ対象にする
                if (selectedColumns != null && selectedColumns.Count > 0)
                {
                    // Reached only with a non-empty set; a null or empty set adds every field.
                    if (!selectedColumns.Contains(col.ColumnName))
                        continue;
                }

                if (!dtResult.Columns.Contains(col.ColumnName))
                {
                    Type netType = MapSalesforceTypeToClr(col.ColumnType);
                    dtResult.Columns.Add(col.ColumnName, netType);
                }
            }
        }

        /// <summary>
        /// Salesforce のフィールド型を .NET の型にマッピングする。
        /// </summary>
        private Type MapSalesforceTypeToClr(string sfType)
        {
            // Maps describe type names without regard to case. boolean becomes bool; int and
            // integer become int; percent, double and currency become decimal; date and datetime
            // become DateTime; base64 becomes byte[]. Every other name becomes string.
            if (string.IsNullOrEmpty(sfType))
                return typeof(string);

            // https://developer.salesforce.com/docs/atlas.ja-jp.object_reference.meta/object_reference/primitive_data_types.htm
            string lower = sfType.ToLowerInvariant();

            switch (lower)
            {
                case "boolean":
                    return typeof(bool);

                // 整数系
                case "integer":
                case "int":
                    return typeof(int);

                // 10進・浮動小数点系
                case "percent":
                case "double":
                case "currency":
                    return typeof(decimal);

                // 日付・日時
                // DateTime
                // 日時型の形式は、yyyy-MM-dd'T'HH:mm:ss.SSSZ です。このとき、T はリテラルです。たとえば、
                // 2019 年 5 月 10 日午前 12 時 17 分 42 秒 3 ミリ秒後は「2019-05-10T00:17:42.003Z」
                case "datetime":

                // Date
                // 日付型の形式は、yyyy-MM-dd です。たとえば、2019 年 5 月 10 日は「2019-05-10」
                case "date":
                    return typeof(DateTime);

                // バイナリ（たとえば、XML 添付ファイルなど）
                case "base64":
                    return typeof(byte[]);  // 特別な処理やエンコード/デコードが必要な場合

                // テキスト系、選択リスト系
                default:
                    return typeof(string);
            }
        }

        // ログインしてアクセストークンとインスタンスURLを取得する
        private void Login()
        {
            // Fills accessToken and instanceUrl through ref. Every later URL and Authorization
            // header on this instance then uses the session obtained here.
            SalesforceUtils.Login(SalesforceConfig, SystemEncryptionKey, ref accessToken, ref instanceUrl);
        }

        // oauth用（旧login）
        private string GetAuthUrl(SalesforceSetting salesforceConfig)
        {
            // https://login.salesforce.com/services/oauth2/token
            return "https://" + salesforceConfig.AuthDomain + salesforceConfig.TokenPath;
        }

        /// <summary>
        /// Routes by the leading keyword only, and blank input throws before any URL is built.
        /// </summary>
        private string GetQueryOrSearchUrl(SalesforceSetting cfg, string sSql)
        {
            if (string.IsNullOrWhiteSpace(sSql))
                throw new ArgumentException("SQL/SOSL is empty.", nameof(sSql));

            // 1) SOSL判定（先頭のFINDが最も明確）
            if (sSql.TrimStart().StartsWith("FIND", StringComparison.OrdinalIgnoreCase))
                return GetSearchUrl(cfg);

            // 2) それ以外はSOQLとしてquery
            return GetQueryUrl(cfg);
        }

        // ex.) "https://ap22.salesforce.com/services/data/v34.0/query";
        private string GetQueryUrl(SalesforceSetting cfg)
        {
            return GetServiceBaseUrl(cfg) + "/query";
        }

        // ex.) "https://ap22.salesforce.com/services/data/v34.0/search";
        private string GetSearchUrl(SalesforceSetting cfg)
        {
            return GetServiceBaseUrl(cfg) + "/search";
        }

        // REST API  用（旧loginService）
        // 例）https://ap22.salesforce.com/services/data/v34.0
        // 補足）sobjects の URL は、このベースUrlの末尾に /sobjects を付与します。つまり：
        // https://ap22.salesforce.com/services/data/v34.0/sobjects
        private string GetServiceBaseUrl(SalesforceSetting salesforceConfig)
        {
            // Depends on instanceUrl from Login; called before login, it yields a path with no
            // host.
            return instanceUrl + "/services/data/v" + salesforceConfig.ApiVersion;
        }

        /// <summary>
        /// Plain text search for "key":"value" with no space after the colon. Returns the
        /// characters up to the next quote, or null when the pattern or a closing quote is missing.
        /// Example: key a in {"a":"b"} gives b.
        /// </summary>
        private string ExtractValue(string json, string key)
        {
            string keyPattern = "\"" + key + "\":\"";
            int startIndex = json.IndexOf(keyPattern);
            if (startIndex < 0) return null;
            startIndex += keyPattern.Length;
            int endIndex = json.IndexOf("\"", startIndex);
            if (endIndex < 0) return null;
            return json.Substring(startIndex, endIndex - startIndex);
        }

        // インクリメンタル取得：前回ウォーターマークと今回の上限から期間条件を SOQL に追記して取得する
        public override void SelectIncrementalData(TableMappingSetting MappingSetting, GardetraSystemSettings SystemSetting, string sSelect, ref Watermark lastWatermark, ref Watermark currentWatermark, DataSet rsResult, ref int iRecordCount, ref string msgIncremental)
        {
            // Builds a time-window SOQL from the mapping's incremental column and runs it through
            // SelectBigData or SelectData, depending on the Bulk setting. The lower bound is the
            // stored watermark minus the overlap, and the upper bound is currentWatermark's time
            // or now. Both bounds are inclusive, so boundary records are read again on the next
            // run. currentWatermark must be non-null, because its Mode is set before any check.
            if (MappingSetting == null) throw new ArgumentNullException(nameof(MappingSetting));
            if (SystemSetting == null) throw new ArgumentNullException(nameof(SystemSetting));
            if (string.IsNullOrWhiteSpace(sSelect)) throw new ArgumentNullException(nameof(sSelect));
            if (rsResult == null) throw new ArgumentNullException(nameof(rsResult));

            var sbLogInc = new StringBuilder();   // タイムゾーン/最終SOQLなど
            var sbLog = new StringBuilder();   // 抽出列・期間など

            msgIncremental = string.Empty;
            // The early returns below leave the count at 0 and rsResult with no tables, with the
            // reason in msgIncremental.
            iRecordCount = 0;

            // ---- 1) オーバーラップ秒数（UI: 0-999）
            int overlapSeconds = MappingSetting.IncrementalOverlapSeconds;
            // A negative overlap is clamped to 0; no upper limit is applied here.
            if (overlapSeconds < 0) overlapSeconds = 0;

            // ---- 2) ベースSOQLを確定
            string baseSoql = sSelect.Trim().TrimEnd(';');


            // 結果をクリア
            rsResult.Tables.Clear();

            if (string.IsNullOrEmpty(accessToken))
                Login();

            // ---- 3) LastWatermark をファイルから読み込み、マッピングに合わなければ無効化
            lastWatermark = DataIntegratorUtils.LoadWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath, MappingSetting.MappingID);
            // A watermark that fails the mapping check is dropped, which makes this a run with no
            // lower bound.
            if (!DataIntegratorUtils.IsWatermarkValidForMapping(lastWatermark, MappingSetting)) lastWatermark = null;




            // ---- 4) インクリメンタル列
            string incCol = MappingSetting.TableIncrementalKeyFrom ?? string.Empty;

            // ★UTCモードを明示
            currentWatermark.Mode = Watermark.WatermarkMode.Utc;

            if (lastWatermark == null) sbLogInc.AppendLine("LastWatermark=NULL (first run?)");


            // The SCN sentinel column name has no meaning for Salesforce, so the run stops with an
            // error message instead of querying.
            if (string.Equals(incCol, "___ORACLE_SCN___", StringComparison.OrdinalIgnoreCase))
            {
                sbLogInc.AppendLine("ERROR: SCN mode is not supported on Salesforce.");
                msgIncremental = sbLogInc.ToString();
                return;
            }

            // ---- 5) DATETIME/TIMESTAMP（UTC）
            //       - Upper: currentWatermark（未設定なら現在時刻）
            //       - Lower: lastWatermark の保存値 - overlap秒
            string incColumn = (incCol ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(incColumn))
            {
                sbLogInc.AppendLine("ERROR: Incremental column is not selected.");
                msgIncremental = sbLogInc.ToString();
                return;
            }

            DateTimeOffset upperUtc = currentWatermark.LastDateTimeOffsetUtc ?? DateTimeOffset.UtcNow;

            DateTimeOffset? lowerUtc = null;
            if (lastWatermark != null && lastWatermark.LastDateTimeOffsetUtc.HasValue)
            {
                lowerUtc = lastWatermark.LastDateTimeOffsetUtc.Value;
                // overlap分だけLowerを手前に戻して再取得する
                if (overlapSeconds > 0)
                {
                    // Example: a last watermark of 10:00:00Z with a 30 s overlap gives a lower
                    // bound of 09:59:30Z.
                    lowerUtc = lowerUtc.Value.AddSeconds(-overlapSeconds);
                }
            }

            // A column whose source type is date gets a yyyy-MM-dd literal of the UTC date; any
            // other column gets the full UTC datetime literal. For example, 23:30 UTC keeps that
            // UTC day even where local time has already passed midnight.
            bool isDateColumn = IsSalesforceDateType(MappingSetting, incColumn);
            Func<DateTimeOffset, string> literal = utc => isDateColumn
                ? utc.UtcDateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                : FormatSoqlDateTimeLiteral(utc);
            string upperLiteral = literal(upperUtc);
            string lowerLiteral = lowerUtc.HasValue ? literal(lowerUtc.Value) : null;


            // ---- 6) SOQL組み立て（指定日付時刻前後のレコード抽出）
            string conditionPlus = $"{incColumn} <= {upperLiteral}";
            string conditionMinus = (lowerLiteral == null) ? null : $"{incColumn} >= {lowerLiteral}";

            string finalSoql = baseSoql;

            // The upper bound goes in first, then the lower bound, then the mapping filter, and
            // each call wraps what is already in WHERE. With no WHERE in the base, the result
            // reads WHERE (((c <= U)) AND (c >= L)) AND (filter), with a line break before each
            // AND.
            finalSoql = InsertPredicateIntoSoql(finalSoql, conditionPlus);
            if (!string.IsNullOrEmpty(conditionMinus))
            {
                finalSoql = InsertPredicateIntoSoql(finalSoql, conditionMinus);
            }

            // 抽出条件（フィルター）を追記
            if (!string.IsNullOrWhiteSpace(MappingSetting.TableFilterFrom))
            {
                // A leading WHERE in the mapping filter is removed first, so the filter can be
                // added as a plain predicate.
                finalSoql = InsertPredicateIntoSoql(finalSoql, DataIntegratorUtils.RemoveLeadingWhere(MappingSetting.TableFilterFrom));
            }

            sbLog.AppendLine($"IncrementalColumn={incColumn}");
            sbLog.AppendLine($"OverlapSeconds={overlapSeconds}");
            sbLog.AppendLine($"Upper={upperLiteral}");
            if (!string.IsNullOrEmpty(lowerLiteral)) { sbLog.AppendLine($"Lower={lowerLiteral}"); }

            sbLogInc.AppendLine($"TimeZone={TimeZoneUtils.FormatForDisplay(MappingSetting.TimeZoneIdTableIncrementalKeyFrom)}");
            sbLogInc.AppendLine("SOQL(Final)=" + finalSoql);

            // ---- 7) データ取得
            try
            {
                // SalesforceSource must be set on the mapping, because its flag is read without a
                // null check.
                if (MappingSetting.SalesforceSource.IsUseBulkAPI)
                {
                    SelectBigData(finalSoql, rsResult, ref iRecordCount);
                }
                else
                {
                    SelectData(finalSoql, rsResult, ref iRecordCount);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // Built in finally so that the window and the final SOQL are reported even when
                // the query throws. sbLog always has lines by this point, so the two parts are
                // joined with a blank line between them.
                msgIncremental = string.IsNullOrWhiteSpace(sbLog.ToString()) ? sbLogInc.ToString() : sbLog + Environment.NewLine + Environment.NewLine + sbLogInc;
            }
        }
        /// <summary>
        /// True only when the column's type in ColumnsListFrom is date after trimming and
        /// lowercasing. datetime, an unknown column or a missing list all give false, which selects
        /// the datetime literal.
        /// </summary>
        private bool IsSalesforceDateType(TableMappingSetting mapping, string fieldName)
        {
            if (mapping == null || mapping.ColumnsListFrom == null) return false;
            if (string.IsNullOrWhiteSpace(fieldName)) return false;

            var matched = mapping.ColumnsListFrom.FirstOrDefault(
                x => string.Equals(x.ColumnName, fieldName, StringComparison.OrdinalIgnoreCase));

            if (matched == null) return false;

            // Salesforce の列定義型が "Date" の場合のみ true

            // TableColumnInfo の ColumnType は大文字小文字が揺れる可能性があるので ToLower() で比較
            return (matched.ColumnType ?? "").Trim().ToLowerInvariant() == "date";
        }
        /// <summary>
        /// Converts to UTC first; for example, an input of 19:00:00+09:00 prints as 10:00:00.000Z.
        /// </summary>
        private string FormatSoqlDateTimeLiteral(DateTimeOffset utc)
        {
            // Salesforce: 引用符を付けず、最後は "Z"
            // UTC の時刻を ISO 8601形式の「UTC（Z付き）」で出力
            return utc.UtcDateTime.ToString(@"yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
        }

        // ORDER BY / LIMIT / OFFSET の直前に WHERE / AND を挿入する
        private string InsertPredicateIntoSoql(string soql, string predicate)
        {
            // Adds predicate before any ORDER BY, LIMIT or OFFSET. It becomes the only WHERE
            // condition, or the existing condition is wrapped in parentheses and ANDed with it.
            // Example: SELECT Id FROM A WHERE X = 1 ORDER BY Id with P gives SELECT Id FROM A
            // WHERE (X = 1), a line break, AND (P) ORDER BY Id. A blank SOQL or predicate returns
            // the input unchanged.
            if (string.IsNullOrWhiteSpace(soql)) return soql;
            if (string.IsNullOrWhiteSpace(predicate)) return soql;

            // 挿入位置（ORDER BY / LIMIT / OFFSET より前）を探す
            int insertPos = FindInsertPositionBeforeOrderByOrLimitOrOffset(soql);

            string head = (insertPos >= 0) ? soql.Substring(0, insertPos) : soql;
            string tail = (insertPos >= 0) ? soql.Substring(insertPos) : string.Empty;

            // 既に WHERE があるか（簡易判定：大文字小文字無視で " where " を探す）
            bool hasWhere = head.IndexOf(" where ", StringComparison.OrdinalIgnoreCase) >= 0;

            head = head.TrimEnd(); // 末尾の空白は整理

            if (hasWhere)
            {
                // Only the first ' where ' is wrapped, found without regard to case. The WHERE
                // this method inserts is preceded by a space, so a second call finds it and nests
                // the earlier result.
                int wherePos = head.IndexOf(" where ", StringComparison.OrdinalIgnoreCase) + " where ".Length;
                head = head.Substring(0, wherePos) + "(" + head.Substring(wherePos) + ")" + Environment.NewLine + " AND (" + predicate + ")";
            }
            else
            {
                head = head + Environment.NewLine + " WHERE (" + predicate + ")";
            }
            // 後続句とは空白で区切る
            return head + " " + tail.TrimStart();
        }
        /// <summary>
        /// Returns the earliest position of ' order by ', ' limit ' or ' offset ', case-insensitive
        /// and with a space on each side, or -1 when none occurs. Example: text ending in LIMIT 10
        /// OFFSET 5 gives the LIMIT position, so both clauses stay after the predicate.
        /// </summary>
        private int FindInsertPositionBeforeOrderByOrLimitOrOffset(string soql)
        {
            int posOrder = soql.IndexOf(" order by ", StringComparison.OrdinalIgnoreCase);
            int posLimit = soql.IndexOf(" limit ", StringComparison.OrdinalIgnoreCase);
            int posOffset = soql.IndexOf(" offset ", StringComparison.OrdinalIgnoreCase);

            int best = -1;

            if (posOrder >= 0) best = posOrder;
            if (posLimit >= 0) best = (best < 0) ? posLimit : Math.Min(best, posLimit);
            if (posOffset >= 0) best = (best < 0) ? posOffset : Math.Min(best, posOffset);

            return best; // -1 の場合は末尾に入れる
        }
        /// <summary>
        /// Returns scn 0 and the server's current time, taken from the HTTP Date header of GET
        /// /limits. When /limits is not 2xx it falls back to the versioned base URL, and only a
        /// failure of both throws. The Date header has whole-second precision. When no usable
        /// header arrives, the local UTC time captured inside the request helper is returned
        /// instead.
        /// </summary>
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            // SalesforceにはOracle SCNのような単調増加シーケンスが存在しないため0を返して使わせない
            scn = 0;

            if (string.IsNullOrEmpty(accessToken))
                Login();

            // base = https://xx.salesforce.com/services/data/v60.0
            string baseUrl = GetServiceBaseUrl(SalesforceConfig).TrimEnd('/');

            // 1) まず /limits を叩いて Date ヘッダを取る（サーバー時刻）
            string limitsUrl = baseUrl + "/limits";

            // localBefore and localAfter bracket the request, and half their difference is
            // computed as a one-way estimate, but the result does not depend on it.
            DateTimeOffset localBefore = DateTimeOffset.UtcNow;

            HttpStatusCode sc;
            DateTimeOffset serverDateUtc;

            var bytes = ExecuteRequestGetServerDate(
                limitsUrl,
                method: "GET",
                contentType: null,
                accessToken: accessToken,
                body: null,
                accept: "application/json",
                statusCode: out sc,
                serverDateUtc: out serverDateUtc);

            DateTimeOffset localAfter = DateTimeOffset.UtcNow;

            int code = (int)sc;

            // もし /limits が失敗した場合は、フォールバックとして baseUrl に対して GET を投げて Date を取る
            if (code < 200 || code >= 300)
            {
                string fallbackUrl = baseUrl; // versioned root
                bytes = ExecuteRequestGetServerDate(
                    url: fallbackUrl,
                    method: "GET",
                    contentType: null,
                    accessToken: accessToken,
                    body: null,
                    accept: "application/json",
                    statusCode: out sc,
                    serverDateUtc: out serverDateUtc);

                code = (int)sc;
                if (code < 200 || code >= 300)
                {
                    string err = bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes);
                    throw new Exception($"Salesforce API エラー(GetCurrentScnAndTime): {(int)sc} {sc}\n{err}");
                }
            }

            // 片道時間（現在は未使用）
            TimeSpan oneWay = TimeSpan.FromTicks((localAfter - localBefore).Ticks / 2);
            _ = oneWay;

            // serverDateUtc は UTCの DateTimeOffset で返ってくる想定
            currentDatetimeOffsetUtc = serverDateUtc;
        }

        /// <summary>
        /// Handles requests the same way as ExecuteRequest, including returning error responses
        /// instead of throwing, and also parses the Date response header into serverDateUtc.
        /// Timeouts and decompression are left at the HttpWebRequest defaults.
        /// </summary>
        private byte[] ExecuteRequestGetServerDate(
            string url,
            string method,
            string contentType,
            string accessToken,
            byte[] body,
            string accept,
            out HttpStatusCode statusCode,
            out DateTimeOffset serverDateUtc)
        {
            HttpWebResponse response = null;
            statusCode = 0;

            // 初期値：ローカルUTCを入れておく（Dateヘッダが取れた場合は上書きする）
            serverDateUtc = DateTimeOffset.UtcNow;

            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                if (!string.IsNullOrEmpty(accessToken))
                    request.Headers["Authorization"] = "Bearer " + accessToken;

                request.Method = method;

                if (!string.IsNullOrEmpty(contentType))
                    request.ContentType = contentType;

                if (!string.IsNullOrEmpty(accept))
                    request.Accept = accept;

                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (var reqStream = request.GetRequestStream())
                    {
                        reqStream.Write(body, 0, body.Length);
                    }
                }

                try
                {
                    response = request.GetResponse() as HttpWebResponse;
                }
                catch (WebException wex)
                {
                    response = wex.Response as HttpWebResponse;
                    if (response == null) throw;
                }

                statusCode = response.StatusCode;

                // ★Dateヘッダを読む（RFC1123）
                string dateHeader = null;
                try
                {
                    dateHeader = response.Headers["Date"];
                }
                catch
                {
                    // ignore
                }

                // AssumeUniversal makes a date without zone information read as UTC. The exact 'r'
                // parse runs only when the general parse fails.
                if (!string.IsNullOrEmpty(dateHeader))
                {
                    // 多くの場合 "r" 形式（Thu, 12 Jan 2026 10:22:33 GMT）
                    if (DateTimeOffset.TryParse(dateHeader, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed))
                    {
                        serverDateUtc = parsed.ToUniversalTime();
                    }
                    else if (DateTimeOffset.TryParseExact(dateHeader, "r", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var parsed2))
                    {
                        serverDateUtc = parsed2.ToUniversalTime();
                    }
                }

                using (response)
                using (var respStream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    if (respStream != null)
                    {
                        byte[] buf = new byte[8192];
                        int read;
                        while ((read = respStream.Read(buf, 0, buf.Length)) > 0)
                            ms.Write(buf, 0, read);
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Overload without Accept or response headers, used for the describe, sObject list, ingest
        /// and paged REST query calls. Error statuses are returned as with the other overload, and
        /// timeouts and decompression are left at the HttpWebRequest defaults.
        /// </summary>
        private byte[] ExecuteRequest(string url, string method, string contentType, string accessToken, byte[] body, out HttpStatusCode statusCode)
        {
            HttpWebResponse response = null;
            statusCode = 0;

            try
            {
                HttpWebRequest request = System.Net.WebRequest.Create(url) as HttpWebRequest;
                if (!string.IsNullOrEmpty(accessToken))
                {
                    request.Headers["Authorization"] = "Bearer " + accessToken;
                }

                request.Method = method;

                if (!string.IsNullOrEmpty(contentType))
                {
                    request.ContentType = contentType;
                }

                if (body != null)
                {
                    request.ContentLength = body.Length;
                    using (var reqStream = request.GetRequestStream())
                    {
                        reqStream.Write(body, 0, body.Length);
                    }
                }

                try
                {
                    response = request.GetResponse() as HttpWebResponse;
                }
                catch (WebException wex)
                {
                    response = wex.Response as HttpWebResponse;
                    if (response == null) throw;
                }

                statusCode = response.StatusCode;

                using (response)
                using (var respStream = response.GetResponseStream())
                using (var ms = new MemoryStream())
                {
                    if (respStream != null)
                    {
                        byte[] buf = new byte[4096];
                        int read;
                        while ((read = respStream.Read(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, read);
                        }
                    }
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                throw;
            }
        }

        private string Enc(string v)
        {
            // Percent-encodes the whole value for a query string and treats null as empty; for
            // example, SELECT Id FROM A becomes SELECT%20Id%20FROM%20A.
            return Uri.EscapeDataString(v ?? "");
        }

        /// <summary>
        /// Turns a query or search JSON response into one case-insensitive dictionary per record,
        /// with every value as a string. null stays null, booleans become true or false, other
        /// scalars keep their text, and nested objects become compact JSON. Records come from a
        /// root array, then records, then searchRecords. Parse errors are logged, and the list
        /// built so far is returned rather than thrown.
        /// </summary>
        public List<Dictionary<string, string>> ParseSalesforceObjectsDynamically(string jsonString)
        {
            var results = new List<Dictionary<string, string>>();
            if (string.IsNullOrEmpty(jsonString))
            {
                Console.WriteLine("入力JSON文字列が空です。");
                return results;
            }

            try
            {
                // 1. JSONを動的に解析
                var jsonObject = new JObject();
                JToken rootToken;

                using (var reader = new StringReader(jsonString))
                using (var jsonReader = new JsonTextReader(reader))
                {   // 日付文字列を DateTime に変換せず、文字列のまま保持する
                    // With date parsing off, timestamps keep the response's exact text instead of
                    // becoming DateTime values whose string form would differ.
                    jsonReader.DateParseHandling = DateParseHandling.None; // ← ★ ここで明示！
                    rootToken = JToken.ReadFrom(jsonReader);
                    jsonObject = rootToken as JObject ?? new JObject();
                }

                // 2. "records" 配列を直接取得（search 応答は "searchRecords" または配列そのもの）
                JArray recordsArray = (rootToken as JArray)
                    ?? (jsonObject["records"] as JArray)
                    ?? (jsonObject["searchRecords"] as JArray);

                // totalSize is only logged; row counts come from the records actually parsed.
                int totalSize = 0;
                var totalToken = jsonObject["totalSize"];
                if (totalToken != null && totalToken.Type != JTokenType.Null && int.TryParse(totalToken.ToString(), out int totalParsed))
                {
                    totalSize = totalParsed;
                }

                Console.WriteLine(string.Format("✅ JSONパース成功。トータルサイズ: {0}", totalSize));

                if (recordsArray == null)
                {
                    Console.WriteLine("JSONからの 'records' 配列の抽出に失敗しました。");
                    return results;
                }

                // 3. records 配列の各要素 (オブジェクト) をループ処理
                foreach (JObject recordObject in recordsArray.Children<JObject>())
                {
                    var properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

                    // 4. レコードオブジェクトの各プロパティをループ
                    foreach (JProperty prop in recordObject.Properties())
                    {
                        // "attributes" プロパティ自体はスキップ (大文字小文字を区別せずスキップ)
                        if (!string.Equals(prop.Name, "attributes", StringComparison.OrdinalIgnoreCase))
                        {
                            // Example: a relationship value such as Owner with attributes and Name
                            // is stored under the key Owner as one JSON string, not flattened into
                            // Owner.Name.
                            JToken valueToken = prop.Value;

                            if (valueToken == null || valueToken.Type == JTokenType.Null)
                            {
                                properties[prop.Name] = null; // null は null のまま格納
                            }
                            else if (valueToken.Type == JTokenType.Boolean) // boolの場合
                            {
                                bool b = valueToken.Value<bool>();
                                properties[prop.Name] = b ? "true" : "false"; // 文字列化は維持（列はstringで作る設計なので）
                            }
                            else if (valueToken is JValue jv)
                            {
                                // 値はそのまま文字列化
                                properties[prop.Name] = jv.ToString();
                            }
                            else
                            {
                                // オブジェクト/配列は JSON 文字列として格納
                                properties[prop.Name] = valueToken.ToString(Formatting.None);
                            }
                        }
                    }
                    // "attributes" 以外にプロパティがあれば、結果リストに追加
                    if (properties.Count > 0)
                    {
                        // Records that hold nothing but attributes are left out, so the list can
                        // be shorter than the array.
                        results.Add(properties);
                    }
                }
                Console.WriteLine(string.Format("✅ 抽出完了。有効なレコード {0} 件をリストに追加しました。", results.Count));
            }
            catch (JsonException jsonEx)
            {
                Console.WriteLine("❌ JSON解析エラー: " + jsonEx.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("予期せぬエラー: " + ex.Message);
            }

            return results;
        }
        /// <summary>
        /// Adds one string table named tableName to dataSet and returns that same dataSet, which
        /// must be non-null. Columns come only from the first record's keys, in its order, and
        /// later records fill just those columns. With no records, an empty table with no columns
        /// is still added.
        /// </summary>
        public DataSet ConvertListToDataSet(DataSet dataSet, List<Dictionary<string, string>> records, string tableName = "SalesforceTable")
        {
            DataTable dataTable = new DataTable(tableName);

            if (records == null || records.Count == 0)
            {
                Console.WriteLine("警告: 変換するレコードがありません。空のDataSetを返します。");
                dataSet.Tables.Add(dataTable);
                return dataSet;
            }

            // 1. カラムの動的作成
            var columnNames = records.First().Keys;

            foreach (var columnName in columnNames)
            {
                dataTable.Columns.Add(columnName, typeof(string));
            }

            // 2. 行データの追加
            foreach (var record in records)
            {
                DataRow row = dataTable.NewRow();

                foreach (var columnName in columnNames)
                {
                    if (record.ContainsKey(columnName))
                    {
                        row[columnName] = record[columnName];
                    }
                }
                dataTable.Rows.Add(row);
            }

            dataSet.Tables.Add(dataTable);
            Console.WriteLine(string.Format("✅ DataTable '{0}' が作成され、DataSetに追加されました。行数: {1}", tableName, dataTable.Rows.Count));

            return dataSet;
        }
        /// <summary>
        /// Writes the table's non-deleted rows to the mapping's target object through Bulk ingest
        /// jobs, and returns each job's result CSVs through the ref strings. A table with no rows,
        /// or with only deleted rows, returns before any login or request.
        /// </summary>
        public void UpdateSalesForceTable(
            DataTable dtUpdate,
            TableMappingSetting MappingSetting,
            ref string successfulCsvInsert, ref string successfulCsvUpdate, ref string successfulCsvUpsert,
            ref string failedCsvInsert, ref string failedCsvUpdate, ref string failedCsvUpsert)
        {
            if (dtUpdate == null) throw new ArgumentNullException(nameof(dtUpdate));
            if (MappingSetting == null) throw new ArgumentNullException(nameof(MappingSetting));

            // データがなければ処理しない
            if (dtUpdate.Rows.Count == 0) return;

            if (string.IsNullOrEmpty(accessToken)) Login();

            // 有効行のみ抽出
            var rows = dtUpdate.Rows.Cast<DataRow>()
                                    .Where(r => r.RowState != DataRowState.Deleted)
                                    .ToList();

            if (rows.Count == 0) return;

            UpdateViaBulkApi(dtUpdate, MappingSetting, rows, ref successfulCsvInsert, ref successfulCsvUpdate, ref successfulCsvUpsert, ref failedCsvInsert, ref failedCsvUpdate, ref failedCsvUpsert);
        }

        private void UpdateViaBulkApi(
            DataTable dtUpdate,
            TableMappingSetting MappingSetting,
            List<DataRow> rows,
            ref string successfulCsvInsert,
            ref string successfulCsvUpdate,
            ref string successfulCsvUpsert,
            ref string failedCsvInsert,
            ref string failedCsvUpdate,
            ref string failedCsvUpsert)
        {
            // Chooses the jobs to run. In UpsertByExternalID mode, one upsert job takes the rows
            // that have an external-id value. Otherwise, rows with a non-blank Id go to an update
            // job and the rest to an insert job, which runs first. Example: rows with Id A1, a
            // blank and null give one update row and two insert rows. Without an Id column, every
            // row is inserted.
            string objectName = MappingSetting.TableNameTo;

            // Source列からId列を特定（なければ insert のみ）
            string idColumnName = GetIdColumnName(dtUpdate, MappingSetting);
            bool hasIdColumn = !string.IsNullOrEmpty(idColumnName);

            // Upsert mode needs both the target external-id field name and a source column mapped
            // to it; if either is missing, it throws before any job is created.
            if(MappingSetting.UpdateMode == DataUpdateMode.UpsertByExternalID)
            {
                // operation = upsert
                string externalId = MappingSetting.SalesforceTarget?.ExternalID;

                if (string.IsNullOrWhiteSpace(externalId))
                {
                    throw new Exception("UpsertByExternalID が選択されていますが、SalesforceTarget.ExternalID が未設定です。");
                }

                // ターゲットの External ID フィールド（API名）に対応する Source 側の列名を特定
                string srcExtIdCol = GetSourceColumnNameForTargetField(dtUpdate, MappingSetting, externalId);
                if (string.IsNullOrWhiteSpace(srcExtIdCol))
                {
                    throw new Exception($"External ID フィールド '{externalId}' のマッピング（Source列）が見つかりません。");
                }

                // 行を「External ID が入っている行」と「空の行」に分ける
                var rowsUpsert = new List<DataRow>();
                var rowsError = new List<DataRow>();

                foreach (var r in rows)
                {
                    // A missing column, a DBNull or a whitespace-only value all count as empty.
                    if (IsNullOrEmptyCell(r, srcExtIdCol))
                    {
                        rowsError.Add(r);
                    }
                    else
                    {
                        rowsUpsert.Add(r);
                    }
                }

                // External ID が空の行は、Bulk でエラーになる前にここで failedCsv に出す
                if (rowsError.Count > 0)
                {
                    // These lines hold only the error text, one per skipped row with no row data.
                    // They are appended to failedCsvUpdate, so SaveReultFile writes them in the
                    // update_error file, while the upsert job's own failures go to
                    // failedCsvUpsert.
                    var sb = new StringBuilder();
                    sb.AppendLine("sf__Error");
                    foreach (var _ in rowsError)
                    {
                        sb.AppendLine(EscapeCsv($"External ID '{externalId}' is required for upsert."));
                    }
                    failedCsvUpdate += sb.ToString();
                }

                if (rowsUpsert.Count > 0)
                {
                    // Bulk CSV を「ターゲットAPI名 → Source列名」の順で作る
                    ExecuteBulkJob(
                        objectName: objectName,
                        operation: "upsert",
                        targetRows: rowsUpsert,
                        mapping: MappingSetting,
                        dt: dtUpdate,
                        idColumnName: idColumnName, // Upsert は Id を使わない
                        externalIdFieldName: externalId, // Target側の External ID API名
                        successfulCsv: ref successfulCsvUpsert,
                        failedCsv: ref failedCsvUpsert);
                }

                return;
            }

            // ---- 以下 insert/update（Idの有無で分岐）----
            // Id がある行 → update
            var updateRows = new List<DataRow>();
            // Id が空の行 → insert
            var insertRows = new List<DataRow>();

            foreach (var row in rows)
            {
                // Convert.ToString handles non-string Id values, and a whitespace-only Id counts
                // as missing.
                var idVal = !hasIdColumn || row.IsNull(idColumnName) ? null : Convert.ToString(row[idColumnName]);
                if (string.IsNullOrWhiteSpace(idVal))
                    insertRows.Add(row);
                else
                    updateRows.Add(row);
            }

            // --- Insert Job ---
            if (insertRows.Count > 0)
            {
                // Each job assigns its result strings rather than appending, so content already in
                // those ref strings is replaced whenever a job returns results.
                ExecuteBulkJob(objectName, "insert", insertRows, MappingSetting, dtUpdate, idColumnName, null, ref successfulCsvInsert, ref failedCsvInsert);
            }

            // --- Update Job ---
            if (updateRows.Count > 0)
            {
                ExecuteBulkJob(objectName, "update", updateRows, MappingSetting, dtUpdate, idColumnName, null, ref successfulCsvUpdate, ref failedCsvUpdate);
            }
        }

        /// <summary>
        /// Bulk API ジョブを実行する共通メソッド
        /// </summary>
        private void ExecuteBulkJob(
            string objectName,
            string operation,
            List<DataRow> targetRows,
            TableMappingSetting mapping,
            DataTable dt,
            string idColumnName,
            string externalIdFieldName, // upsert 用（Target 側 External Id の API 名）
            ref string successfulCsv,
            ref string failedCsv)
        {
            // Runs one Bulk API 2.0 ingest job end to end: build the CSV, create the job, PUT the
            // data, mark it UploadComplete, poll until a final state, then fetch successfulResults
            // and failedResults. A non-2xx on create, upload or state change throws, and so does a
            // Failed or Aborted job. The whole CSV goes up in one upload.
            string baseUrl = GetServiceBaseUrl(SalesforceConfig).TrimEnd('/');

            bool isUpdate = operation.Equals("update", StringComparison.OrdinalIgnoreCase);
            bool isUpsert = operation.Equals("upsert", StringComparison.OrdinalIgnoreCase);

            // 有効なマッピングだけを抽出（ターゲット列 → ソース列）
            var activeMappings = mapping.ColumnMappings
                .Where(m => !string.IsNullOrEmpty(m.ColumnNameTo) &&
                            !string.IsNullOrEmpty(GetSourceColumnName(dt, m, m.ColumnNameTo)))
                .ToList();

            // -----------------------------
            // CSV 作成
            //  - ヘッダー: Salesforce 側カラム名
            //  - ボディ  : Source 側の値を（必要に応じて型変換して）書き込み
            // -----------------------------
            var csvBuilder = new StringBuilder();

            // update 用の Id 列、upsert 用の External Id 列をヘッダーの先頭に含める
            var headerList = new List<string>();

            // The key column leads the header: the external-id field for upsert, Id for update,
            // and nothing for insert. The mapping loop below skips that same field, so it is not
            // written twice.
            if (isUpsert)
            {
                if (string.IsNullOrWhiteSpace(externalIdFieldName))
                {
                    throw new Exception("operation=upsert ですが externalIdFieldName が未指定です。");
                }

                // Upsert では Id は不要
                headerList.Add(externalIdFieldName);
            }
            else if (isUpdate)
            {
                // Update の場合、Salesforce 側の列名は常に "Id"
                headerList.Add(SalesForceIDColumnName);
            }

            // 型情報を一旦ディクショナリに保存
            var typeResolved = new Dictionary<string, SalesforceFieldType>(StringComparer.OrdinalIgnoreCase);

            // マッピング列をヘッダーに含める
            foreach (var m in activeMappings)
            {
                // Update時のIdは上記でヘッダー済みなのでスキップ
                if (isUpdate && string.Equals(m.ColumnNameTo, SalesForceIDColumnName, StringComparison.OrdinalIgnoreCase)) continue;

                // Upsert時のExternalIdも上記でヘッダー済みなのでスキップ
                if (isUpsert && string.Equals(m.ColumnNameTo, externalIdFieldName, StringComparison.OrdinalIgnoreCase)) continue;

                // Header names are the target API names, while the values come from the source
                // columns found by GetSourceColumnName.
                headerList.Add(m.ColumnNameTo);

                // フィールド型の判定
                SalesforceFieldType fType = GetSalesforceFieldTypeFromMapping(mapping, m.ColumnNameTo);
                // Types are resolved once per field from ColumnsListTo and reused for every row.
                typeResolved[m.ColumnNameTo] = fType;
            }

            csvBuilder.AppendLine(string.Join(",", headerList));

            // 各行のデータ作成
            // Upsertの場合はソースの ExternalId 列の値を使用
            // Updateの場合はソースの Id 列の値を使用
            // ★★★ Upsert時：ターゲット External Id API名 → ソース列名を逆引き ★★★
            string srcExtIdCol = null;
            if (isUpsert)
            {
                srcExtIdCol = GetSourceColumnNameForTargetField(dt, mapping, externalIdFieldName);
                if (string.IsNullOrWhiteSpace(srcExtIdCol))
                {
                    // 来たら設定ミスなのでハッキリ落とす
                    throw new Exception($"External ID フィールド '{externalIdFieldName}' のマッピング（Source列）が見つかりません。");
                }
            }

            foreach (var dr in targetRows)
            {
                var values = new List<string>();

                // Upsert の場合は ExternalId、Update の場合は Id
                if (isUpsert)
                {
                    // Key values are written as plain text, not through
                    // FormatValueForSalesforceCsv, and a DBNull key becomes an empty field.
                    values.Add(EscapeCsv(Convert.ToString(dr[srcExtIdCol])));
                }
                else if (isUpdate)
                {
                    // idColumnName is the source column found by GetIdColumnName; update rows were
                    // chosen for having a value in it.
                    values.Add(EscapeCsv(Convert.ToString(dr[idColumnName])));
                }

                // マッピング列
                foreach (var m in activeMappings)
                {
                    if (isUpdate && string.Equals(m.ColumnNameTo, SalesForceIDColumnName, StringComparison.OrdinalIgnoreCase)) continue;
                    if (isUpsert && string.Equals(m.ColumnNameTo, externalIdFieldName, StringComparison.OrdinalIgnoreCase)) continue;

                    string srcColName = GetSourceColumnName(dt, m, m.ColumnNameTo);
                    object rawVal = dr[srcColName];
                    SalesforceFieldType fType;
                    if (!typeResolved.TryGetValue(m.ColumnNameTo, out fType)) fType = SalesforceFieldType.Text;

                    // Values are formatted by target type and then escaped; for example, a decimal
                    // 3.50 in a Number field is written as 3.50, and text containing a comma is
                    // quoted.
                    string csvVal = FormatValueForSalesforceCsv(rawVal, fType);
                    values.Add(EscapeCsv(csvVal));
                }
                csvBuilder.AppendLine(string.Join(",", values));
            }

            byte[] bodyBytes = System.Text.Encoding.UTF8.GetBytes(csvBuilder.ToString());

            // 1) ジョブ作成
            string jobUrl = baseUrl + "/jobs/ingest/";
            var jobReq = new JObject
            {
                { "object", objectName },
                { "contentType", "CSV" },
                { "operation", operation }
            }; // ← operation は insert/update/upsert を指定

            if (isUpsert)
            {
                if (string.IsNullOrWhiteSpace(externalIdFieldName))
                {
                    throw new Exception("operation=upsert ですが externalIdFieldName が未指定です。");
                }

                // API名は「ターゲットの External ID 項目の API名」を指定する
                jobReq["externalIdFieldName"] = externalIdFieldName;
            }

            // AppendLine uses Environment.NewLine, so the declared lineEnding is set to match it:
            // CRLF where the newline is CR LF, LF otherwise.
            jobReq["lineEnding"] = Environment.NewLine == "\r\n" ? "CRLF" : "LF"; // CSVはAppendLine（CRLF）で作成している
            if (isUpsert)
            {
                jobReq["externalIdFieldName"] = externalIdFieldName;
            }

            HttpStatusCode sc;
            var res = ExecuteRequest(jobUrl, "POST", "application/json; charset=UTF-8", accessToken,
                                    System.Text.Encoding.UTF8.GetBytes(jobReq.ToString()), out sc);

            if ((int)sc < 200 || (int)sc >= 300)
            {
                string err = res == null ? "" : System.Text.Encoding.UTF8.GetString(res);
                throw new Exception($"Bulk Job作成失敗: {(int)sc} {sc}\n{err}");
            }

            // The job id from the create response is used in every URL that follows.
            string jobId = (string)JObject.Parse(System.Text.Encoding.UTF8.GetString(res))["id"];

            // 2) データアップロード
            string dataUrl = baseUrl + $"/jobs/ingest/{jobId}/batches";
            // The PUT to batches sends the whole CSV as text/csv in a single request.
            var uploadRes = ExecuteRequest(dataUrl, "PUT", "text/csv", accessToken, bodyBytes, out sc);
            if ((int)sc < 200 || (int)sc >= 300)
            {
                string uploadErr = uploadRes == null ? "" : System.Text.Encoding.UTF8.GetString(uploadRes);
                throw new Exception($"Bulk データアップロード失敗: {(int)sc} {sc}\n{uploadErr}");
            }

            // 3) ジョブ状態変更（アップロード完了）
            string patchUrl = baseUrl + $"/jobs/ingest/{jobId}";
            var patchReq = new JObject
            {
                { "state", "UploadComplete" }
            };
            var patchRes = ExecuteRequest(patchUrl, "PATCH", "application/json; charset=UTF-8", accessToken,
                          System.Text.Encoding.UTF8.GetBytes(patchReq.ToString()), out sc);
            if ((int)sc < 200 || (int)sc >= 300)
            {
                string patchErr = patchRes == null ? "" : System.Text.Encoding.UTF8.GetString(patchRes);
                throw new Exception($"Bulk ジョブ状態変更失敗: {(int)sc} {sc}\n{patchErr}");
            }

            // 4) ステータスポーリング（2秒間隔）
            JObject state;
            // Waits 2 seconds before each check, including the first, until the state is
            // JobComplete, Failed or Aborted; the loop ends on the state value alone.
            do
            {
                Thread.Sleep(2000);
                var checkBytes = ExecuteRequest(baseUrl + $"/jobs/ingest/{jobId}", "GET", null, accessToken, null, out sc);
                state = JObject.Parse(System.Text.Encoding.UTF8.GetString(checkBytes));
            } while (state["state"].ToString() != "JobComplete" &&
                     state["state"].ToString() != "Failed" &&
                     state["state"].ToString() != "Aborted");

            if (state["state"].ToString() != "JobComplete")
            {
                string errMsg = state["errorMessage"]?.ToString();
                throw new Exception("Bulk Job失敗: " + state["state"].ToString() + " - " + errMsg);
            }

            // 5) 結果取得
            string successUrl = baseUrl + $"/jobs/ingest/{jobId}/successfulResults";
            // Each result CSV replaces its ref string only when the body is non-empty; otherwise
            // the caller's value stays.
            var successBytes = ExecuteRequest(successUrl, "GET", null, accessToken, null, out sc);
            if (successBytes != null && successBytes.Length > 0)
            {
                successfulCsv = System.Text.Encoding.UTF8.GetString(successBytes);
            }

            string failUrl = baseUrl + $"/jobs/ingest/{jobId}/failedResults";
            var failBytes = ExecuteRequest(failUrl, "GET", null, accessToken, null, out sc);
            if (failBytes != null && failBytes.Length > 0)
            {
                failedCsv = System.Text.Encoding.UTF8.GetString(failBytes);
            }
        }

        /// <summary>
        /// Finds the first mapping whose target is the given API name, ignoring case, and resolves
        /// its source column. It returns null unless that column exists in dt.
        /// </summary>
        private string GetSourceColumnNameForTargetField(DataTable dt, TableMappingSetting mapping, string targetFieldApiName)
        {
            if (string.IsNullOrWhiteSpace(targetFieldApiName)) return null;

            var m = mapping.ColumnMappings.FirstOrDefault(x =>
                string.Equals(x.ColumnNameTo, targetFieldApiName, StringComparison.OrdinalIgnoreCase));

            if (m == null) return null;

            // GetSourceColumnName() は列がなければ null を返す
            string src = GetSourceColumnName(dt, m, targetFieldApiName);

            // 念のため：dt に存在しない列名が返ってくるケースは null 扱いする
            if (string.IsNullOrWhiteSpace(src)) return null;
            if (!dt.Columns.Contains(src)) return null;

            return src;
        }

        /// <summary>
        /// Any missing piece, such as a null row or an unknown column, counts as empty, so such
        /// rows go to the error list rather than the upsert job.
        /// </summary>
        private bool IsNullOrEmptyCell(DataRow row, string colName)
        {
            if (string.IsNullOrWhiteSpace(colName)) return true;
            if (row == null) return true;
            if (row.Table == null) return true;
            if (!row.Table.Columns.Contains(colName)) return true;
            if (row.IsNull(colName)) return true;

            // 文字列として空白だけも「空」とみなす
            return string.IsNullOrWhiteSpace(Convert.ToString(row[colName]));
        }

        /// <summary>
        /// 値を Salesforce の CSV ルールに正規化する
        /// </summary>
        private string FormatValueForSalesforceCsv(object value, SalesforceFieldType fieldType)
        {
            // Null and DBNull become an empty field; any other value is written in the form chosen
            // by fieldType.
            if (value == null || value == DBNull.Value)
                return string.Empty;

            switch (fieldType)
            {
                // Convert.ToDecimal throws on non-numeric input, which stops the whole job build;
                // a double 0.1, for example, is written as 0.1.
                case SalesforceFieldType.Number:
                    // 数値は Invariant Culture（ピリオド小数点）で固定化
                    return Convert.ToDecimal(value, CultureInfo.InvariantCulture)
                                    .ToString(CultureInfo.InvariantCulture);

                case SalesforceFieldType.Checkbox:
                    if (value is bool b)
                        return b ? "true" : "false";
                    var s = value.ToString().Trim().ToLowerInvariant();
                    // Only 1, true, t, y and yes, trimmed and in any case, mean true; every other
                    // text, such as no or 0, is written as false.
                    return (s == "1" || s == "true" || s == "t" || s == "y" || s == "yes") ? "true" : "false";

                case SalesforceFieldType.Date:
                    if (value is DateTime dt)
                        return dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // Strings are parsed with the current culture, and unparseable text passes
                    // through unchanged.
                    if (DateTime.TryParse(value.ToString(), out var d))
                        return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    return value.ToString();

                // Unspecified values are taken as local time and UTC values are converted to
                // local, so the output always carries the machine's offset. For example, an
                // unspecified 10:00 on a UTC+9 machine gives ...T10:00:00.000+09:00.
                case SalesforceFieldType.DateTime:
                    // ローカル時刻＋オフセット付きで出力
                    DateTime asIsDate;
                    if (value is DateTime dtValue)
                    {
                        asIsDate = dtValue;
                    }
                    else
                    {
                        if (!DateTime.TryParse(value.ToString(), out asIsDate))
                            return value.ToString();
                    }

                    // Kind=Unspecified → まず LocalTime に補正
                    if (asIsDate.Kind == DateTimeKind.Unspecified)
                        asIsDate = DateTime.SpecifyKind(asIsDate, DateTimeKind.Local);

                    // LocalTime → DateTimeOffset に変換（オフセットが正しく入る）
                    var dto = new DateTimeOffset(asIsDate.ToLocalTime());

                    // Salesforce 指定フォーマット
                    return dto.ToString(@"yyyy-MM-dd'T'HH:mm:ss.fffK", CultureInfo.InvariantCulture);

                case SalesforceFieldType.Time:
                    // A TimeSpan gives hours, minutes, seconds and up to three fraction digits,
                    // and a DateTime gives its time of day with milliseconds. Other values pass
                    // through as text.
                    if (value is TimeSpan ts)
                        return ts.ToString(@"hh\:mm\:ss\.FFF", CultureInfo.InvariantCulture);
                    if (value is DateTime tDt)
                        return tDt.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
                    return value.ToString();

                case SalesforceFieldType.Text:
                default:
                    return value.ToString();
            }
        }

        /// <summary>
        /// ターゲットの列情報（ColumnsListTo）からフィールド型を取り出す
        /// </summary>
        private SalesforceFieldType GetSalesforceFieldTypeFromMapping(TableMappingSetting mapping, string fieldName)
        {
            // Looks up the field in ColumnsListTo, ignoring case, and maps its type name. Numeric
            // names become Number; date, datetime, time and boolean become their own kinds; any
            // other name, or a missing field, becomes Text.
            var fieldInfo = mapping.ColumnsListTo
                .FirstOrDefault(m => m.ColumnName.Equals(fieldName, StringComparison.OrdinalIgnoreCase));

            string typeName = fieldInfo?.ColumnType?.ToLowerInvariant() ?? "string";

            switch (typeName)
            {
                case "double": case "int": case "integer": case "percent": case "decimal": case "long": case "currency":
                    return SalesforceFieldType.Number;

                case "date":
                    return SalesforceFieldType.Date;

                case "datetime":
                    return SalesforceFieldType.DateTime;

                case "time":
                    return SalesforceFieldType.Time;

                case "boolean":
                    return SalesforceFieldType.Checkbox;

                default:
                    return SalesforceFieldType.Text;
            }
        }

        /// <summary>
        /// A source column literally named Id wins. Otherwise the first mapping whose target is Id
        /// and whose source column exists is used. Null means there is no Id source, so every row
        /// is inserted.
        /// </summary>
        private string GetIdColumnName(DataTable dt, TableMappingSetting mapping)
        {
            // ソースに "Id" 列があればそれを使う
            if (dt.Columns.Contains(SalesForceIDColumnName))
                return SalesForceIDColumnName;
            foreach (var m in mapping.ColumnMappings)
            {
                // "Id" という名前への変換設定 かつ ソースカラム指定があり、かつそれがテーブルに存在する場合
                if (string.Equals(m.ColumnNameTo, SalesForceIDColumnName, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(m.ColumnNameFrom) &&
                    dt.Columns.Contains(m.ColumnNameFrom))
                {
                    return m.ColumnNameFrom;
                }
            }
            return null; // 見つからない場合は null（Insertのみ可能）
        }

        /// <summary>
        /// Prefers a source column with the target's name over the mapping's ColumnNameFrom.
        /// Example: for target Name mapped from CustomerName, the Name column is used whenever dt
        /// has one.
        /// </summary>
        private string GetSourceColumnName(DataTable dt, ColumnMappingSetting m, string sfField)
        {
            // まずは「ターゲット列名」がソースにそのまま存在するかを確認
            if (dt.Columns.Contains(sfField))
                return sfField;

            if (!string.IsNullOrEmpty(m.ColumnNameFrom) && dt.Columns.Contains(m.ColumnNameFrom))
                return m.ColumnNameFrom;

            return null; // 見つからない
        }

        /// <summary>
        /// Quotes a value that contains a comma, quote, CR or LF, and doubles any inner quotes; for
        /// example, say "hi", ok becomes "say ""hi"", ok". Null becomes an empty field.
        /// </summary>
        private string EscapeCsv(string val)
        {
            if (val == null) return "";
            if (val.Contains(",") || val.Contains("\"") || val.Contains("\n") || val.Contains("\r"))
            {
                return "\"" + val.Replace("\"", "\"\"") + "\"";
            }
            return val;
        }

        /// <summary>
        /// Writes the job result strings to files when enabled: success files only in SaveAll mode,
        /// error files always, and each one is skipped when its string is empty. Each file gets a
        /// suffix such as insert_error on a shared base name. Write failures are collected in
        /// errMsg, not thrown.
        /// </summary>
        public void SaveReultFile(
            ResultFileSetting FileSetting,
            string resultCsvInsert, string resultCsvUpdate, string resultCsvUpsert,
            string failedCsvInsert, string failedCsvUpdate, string failedCsvUpsert,
            ref string infoMsg, ref string errMsg,
            GardetraSystemSettings SystemSetting)
        {
            if (!FileSetting.Enable)
            {
                return;
            }

            // One timestamp feeds both the date subfolder and the file-name pattern, so all six
            // files of a run land in the same folder under the same base name.
            DateTime dateTimeStart = DateTime.Now;
            string folder;

            // 出力先 (指定フォルダか、システムディレクトリか)
            if (FileSetting.OutputFolderIsUseSystemDir)
            {
                folder = DataIntegratorUtils.GetLogRootPath(SystemSetting, GardetraLogType.SalesforceResult);
            }
            else
            {
                folder = FileSetting.OutputFolder;
            }

            // 日付サブフォルダ作成
            if (FileSetting.CreateSubfolderByDate)
            {
                folder = OperationLogs.GetOperatioLogPathDay(folder, dateTimeStart, GardetraFileStorageType.FileSystem);
            }

            // ファイル名のパターン適用
            string baseFileName = DataIntegratorUtils.GetRegexFileName(FileSetting.ResultsFileNamePattern, dateTimeStart);

            // 成功ファイルの書き出し (Mode が SaveAll の場合)
            if (FileSetting.Mode == ResultFileSetting.ResultFilegSaveMode.SaveAll)
            {
                SaveTextToFile(resultCsvInsert, folder, baseFileName, "insert_success", FileSetting.EncodingName, ref infoMsg, ref errMsg);
                SaveTextToFile(resultCsvUpdate, folder, baseFileName, "update_success", FileSetting.EncodingName, ref infoMsg, ref errMsg);
                SaveTextToFile(resultCsvUpsert, folder, baseFileName, "upsert_success", FileSetting.EncodingName, ref infoMsg, ref errMsg);
            }

            // エラーファイルの書き出し (常に実行)
            SaveTextToFile(failedCsvInsert, folder, baseFileName, "insert_error", FileSetting.EncodingName, ref infoMsg, ref errMsg);
            SaveTextToFile(failedCsvUpdate, folder, baseFileName, "update_error", FileSetting.EncodingName, ref infoMsg, ref errMsg);
            SaveTextToFile(failedCsvUpsert, folder, baseFileName, "upsert_error", FileSetting.EncodingName, ref infoMsg, ref errMsg);
        }

        /// <summary>
        /// テキストデータをファイルに保存する
        /// </summary>
        /// <param name="fileContent">保存するデータ文字列</param>
        /// <param name="folder">保存先フォルダパス</param>
        /// <param name="fileName">ファイル名のベース（パターン置換済み）</param>
        /// <param name="fileType">付加するタイプ名 (insert_success 等)</param>
        /// <param name="encodingName">文字コード名</param>
        /// <param name="infoMsg">ログ出力用メッセージ（参照）</param>
        internal void SaveTextToFile(
            string fileContent,
            string folder,
            string fileName,
            string fileType,
            string encodingName,
            ref string infoMsg,
            ref string errMsg)
        {
            // Empty content returns first, so a missing folder is reported only when there is
            // something to write. The path is added to infoMsg before the write, so a failed write
            // still lists it, with the error in errMsg. An existing file is overwritten.
            try
            {
                // データが空なら何もしない
                if (string.IsNullOrEmpty(fileContent))
                {
                    return;
                }

                // フォルダ名が指定されているか確認
                if (string.IsNullOrEmpty(folder))
                {
                    throw new ArgumentException("Save folder is not specified.", nameof(folder));
                }

                Directory.CreateDirectory(folder);

                // 拡張子の前にタイプを挿入 (例: example_insert_success.csv)
                string saveFileName = DataIntegratorUtils.InsertIntoNormalFileName(fileName, fileType, "_");

                // フォルダ名とファイル名を結合
                string fullPath = Path.Combine(folder, saveFileName);

                // 情報メッセージに追記
                infoMsg = infoMsg + Environment.NewLine + fullPath;

                // 文字コード設定 (指定がなければ UTF-8)
                Encoding enc = string.IsNullOrEmpty(encodingName)
                            ? Encoding.UTF8
                            : Encoding.GetEncoding(encodingName);

                // ファイル書き込み
                using (var sw = new StreamWriter(fullPath, false, enc))
                {
                    sw.Write(fileContent ?? string.Empty);
                }
            }
            catch (Exception ex)
            {
                // 書き込みエラー発生時もプロセスは止めずエラー内容を記録する
                errMsg = errMsg + Environment.NewLine + "[ERROR] Failed to save file: " + ex.Message;
            }
        }
    }
}
