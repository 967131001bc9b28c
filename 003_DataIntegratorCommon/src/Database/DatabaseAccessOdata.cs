/*
 * Reads an OData service as if it were a database: entity sets in the service's $metadata document
 * act as tables, their properties act as columns, and GET requests on relative or absolute
 * resource paths fill a DataSet with string columns. GetMetadata fetches $metadata and caches it
 * for ten minutes, and the same fetch decides whether V2 or V4 literal and response formats apply.
 * SelectData follows server paging links one page at a time, sending every request through an
 * executor bound to one origin. When a page request fails, ExecuteOdataGetWithAutoFallback retries
 * it with a verbose Accept header or with a swapped protocol version. SelectIncrementalData wraps
 * SelectData with a time-window $filter built from stored watermarks, and rebuilds its date
 * literals once when a failed request has changed the version.
 */
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;
using DataIntegratorCommon.Utils.Net;
using DataIntegratorStudio.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using static DataIntegratorCommon.Common.CommonEnums;
namespace DataIntegratorCommon.Database
{
    /// <summary>
    /// Each instance keeps its own metadata cache, detected version and bearer token, so a new
    /// instance starts with an unknown version and fetches $metadata again the first time it needs
    /// it.
    /// </summary>
    public class DatabaseAccessOdata : DatabaseAccess
    {
        /// <summary>
        /// The numeric values match the protocol's major version. Unknown is the default until
        /// $metadata has been fetched, and DetectODataVersion never returns it.
        /// </summary>
        public enum ODataProtocolVersion
        {
            Unknown = 0,
            V2 = 2,
            V4 = 4
        }

        #region メンバー
        /// <summary>
        /// Exposes the version detected from $metadata or set by a later swap. It reads Unknown
        /// before the first metadata fetch.
        /// </summary>
        public ODataProtocolVersion ODataVersion
        {
            get { return _odataVersion; }
        }
        /// <summary>
        /// Starts as Unknown. GetMetadata sets it on each fresh fetch, SwapVersion flips it after
        /// some failures, and SelectIncrementalData can put the earlier value back.
        /// </summary>
        private ODataProtocolVersion _odataVersion;
        /// <summary>
        /// Bearer token that ApplyAuthHeaders fetches on first JWT use and keeps for the lifetime
        /// of this instance. It stays empty if the fetch returns nothing, so the next request tries
        /// again.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Shared executor for requests that carry no trusted origin; requests that pass one get
        /// their own HttpClientExecutor in ExecuteRequest.
        /// </summary>
        private readonly IHttpExecutor _http = HttpExecutor.Instance;
        /// <summary>
        /// Parsed $metadata and the UTC time it was fetched. GetMetadata reuses the document while
        /// it is younger than the TTL, e.g. a call nine minutes after the fetch returns the cached
        /// copy without any request.
        /// </summary>
        private XDocument _metadataCache;
        private DateTime _metadataFetchedAtUtc = DateTime.MinValue;
        private readonly TimeSpan _metadataCacheTtl = TimeSpan.FromMinutes(10);
        #endregion

        #region constructors
        public DatabaseAccessOdata(DbConnection dbConn) : base(dbConn)
        {
        }
        public DatabaseAccessOdata(DbConnection dbConn, DatabaseType dbType) : base(dbConn, dbType)
        {
        }
        #endregion
        #region メソッド
        /// <summary>
        /// Lists every element whose local name is EntitySet anywhere in $metadata, so both V2 and
        /// V4 namespaces match. Elements without a Name are skipped, and includeViews and
        /// showAllSchemas have no effect. A list that is passed in is cleared and refilled; a null
        /// list is replaced.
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
            // OData は基本的に EntitySet 単位 == テーブル相当
            var metadata = GetMetadata();
            var entitySets = metadata.Descendants()
                .Where(x => x.Name.LocalName == "EntitySet")
                .ToList();
            foreach (var es in entitySets)
            {
                var nameAttr = es.Attribute("Name");
                if (nameAttr == null) continue;
                var tbl = new TableInfo();
                tbl.SchemaName = null; // OData は schema 概念が無い→未設定
                tbl.TableName = nameAttr.Value;
                tbl.IsView = false;
                lstTables.Add(tbl);
            }
        }
        /// <summary>
        /// Finds the entity set by name ignoring case, follows its EntityType attribute to the type
        /// definition, and turns each direct Property child into a column. Throws when the name is
        /// blank, or when the set, its EntityType attribute or the type can't be found.
        /// </summary>
        public override void GetTableColumnList(TableInfo tableInfo, ref List<TableColumnInfo> lstColumns)
        {
            if (tableInfo == null || string.IsNullOrWhiteSpace(tableInfo.TableName))
            {
                throw new ArgumentException("tableInfo.TableName が指定されていません。");
            }
            if (lstColumns == null)
            {
                lstColumns = new List<TableColumnInfo>();
            }
            else
            {
                lstColumns.Clear();
            }
            var metadata = GetMetadata();
            // EntitySet(テーブル名相当) から EntityType を引く
            var entitySet = metadata.Descendants()
                .FirstOrDefault(x =>
                    x.Name.LocalName == "EntitySet" &&
                    string.Equals((string)x.Attribute("Name"), tableInfo.TableName, StringComparison.OrdinalIgnoreCase));
            if (entitySet == null)
            {
                throw new Exception("EntitySet が見つかりません: " + tableInfo.TableName);
            }
            var entityTypeAttr = entitySet.Attribute("EntityType");
            if (entityTypeAttr == null || string.IsNullOrEmpty(entityTypeAttr.Value))
            {
                throw new Exception("EntitySet に EntityType がありません: " + tableInfo.TableName);
            }
            // Only the last dot segment is kept, so a qualified name like Ns.Model.Product matches
            // any EntityType named Product. When several schemas define that name, the first one
            // in document order wins.
            var entityTypeName = entityTypeAttr.Value.Split('.').Last();
            var entityType = metadata.Descendants()
                .FirstOrDefault(x =>
                    x.Name.LocalName == "EntityType" &&
                    string.Equals((string)x.Attribute("Name"), entityTypeName, StringComparison.OrdinalIgnoreCase));
            if (entityType == null)
            {
                throw new Exception("EntityType が見つかりません: " + entityTypeAttr.Value);
            }
            // PK候補：Key/PropertyRef を抜く（OData v4 の $metadata 典型）
            var pkSet = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Only the first Key element is read, and every PropertyRef under it joins the key
            // set, so a composite key marks several columns.
            var key = entityType.Descendants().FirstOrDefault(x => x.Name.LocalName == "Key");
            if (key != null)
            {
                foreach (var pr in key.Descendants().Where(x => x.Name.LocalName == "PropertyRef"))
                {
                    var pName = (string)pr.Attribute("Name");
                    if (!string.IsNullOrEmpty(pName))
                    {
                        pkSet.Add(pName);
                    }
                }
            }
            // EntityType 直下の Property のみ
            foreach (var prop in entityType.Elements().Where(x => x.Name.LocalName == "Property"))
            {
                var nm = (string)prop.Attribute("Name");
                if (string.IsNullOrEmpty(nm)) continue;
                var typeAttr = (string)prop.Attribute("Type");            // Edm.String 等
                var nullableAttr = (string)prop.Attribute("Nullable");    // false の時 NotNull 扱い
                var col = new TableColumnInfo();
                col.ColumnName = nm;
                // A Property without a Type attribute is treated as Edm.String. NotNull is set
                // only when Nullable is literally false, so a missing Nullable attribute means the
                // column is nullable.
                col.ColumnType = string.IsNullOrEmpty(typeAttr) ? "Edm.String" : typeAttr;
                col.NotNull = string.Equals(nullableAttr, "false", StringComparison.OrdinalIgnoreCase);
                if (pkSet.Contains(nm))
                {
                    col.Pk = true;
                    // The key name is built from the table name, e.g. Orders_PK, and all columns
                    // of a composite key share it.
                    col.PKName = tableInfo.TableName + "_PK";
                }
                lstColumns.Add(col);
            }
        }
        /// <summary>
        /// Fetches sSelect (relative to BaseUrl or absolute) and every page after it into one table
        /// named ODataTable, replacing any tables already in rsResult. All columns are strings.
        /// iRecordCount becomes the total row count over all pages, and stays unchanged if a
        /// request throws.
        /// </summary>
        public override void SelectData(string sSelect, DataSet rsResult, ref int iRecordCount)
        {
            if (rsResult == null) throw new ArgumentNullException("rsResult");
            if (string.IsNullOrWhiteSpace(sSelect)) throw new ArgumentException("sSelect is empty.", "sSelect");
            // 呼び出し毎に DataTable を作り直し
            rsResult.Tables.Clear();
            // Case-insensitive lookups match the case-insensitive keys from ToRowDictionary, and
            // disabled constraints let rows load without checks.
            rsResult.CaseSensitive = false;
            rsResult.EnforceConstraints = false;
            DataTable dt = new DataTable("ODataTable");
            // BeginLoadData suspends notifications and index upkeep while pages stream in. The
            // finally block ends it even when a page request throws, and rows already appended
            // stay in the table.
            dt.BeginLoadData();
            rsResult.Tables.Add(dt);
            try
            {
                // BaseUrl を付与して絶対URL化する
                string url = BuildAbsoluteUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl, sSelect);
                // The origin is parsed once from the first URL and passed with every page request,
                // so all pages go through an executor bound to that origin.
                var trustedOrigin = HttpRequestOriginPolicy.Parse(url);
                bool schemaInited = false;
                while (true)
                {
                    // sc and headers are discarded here, because a failed page reaches this loop
                    // only as an exception thrown after the helper's own retries.
                    string json = ExecuteOdataGetWithAutoFallback(url, out var sc, out var _, trustedOrigin);
                    string nextLink;
                    var page = ParseOdataPage(json, out nextLink);
                    // The first row of each page can add columns not seen before, so a later page
                    // may widen the table; rows already loaded get null in such new columns.
                    if (!schemaInited)
                    {
                        EnsureSchemaFromFirstRow(dt, page);
                        schemaInited = true;
                    }
                    else
                    {
                        EnsureSchemaFromFirstRow(dt, page);
                    }
                    AppendRows(dt, page);
                    // A missing V4 @odata.nextLink or V2 __next ends the loop. A bare root-array
                    // response never yields one, so it is read as a single page.
                    if (string.IsNullOrEmpty(nextLink)) break;
                    // resolve と validation を trustedOrigin で行う
                    url = HttpRequestOriginPolicy.Resolve(new Uri(url), nextLink).AbsoluteUri;
                    HttpRequestOriginPolicy.EnsureAllowed(trustedOrigin, new Uri(url));
                }
                iRecordCount = dt.Rows.Count;
            }
            finally
            {
                dt.EndLoadData();
            }
        }
        /// <summary>
        /// Loads rows whose incremental column falls in a time window. The lower bound is the
        /// stored watermark minus the overlap, and the upper bound is the server time taken now.
        /// The window and any table filter are ANDed into the $filter of sSelect before SelectData
        /// runs. msgIncremental always receives the diagnostic log, including when the request
        /// throws.
        /// </summary>
        public override void SelectIncrementalData(TableMappingSetting MappingSetting, GardetraSystemSettings SystemSetting, string sSelect, ref Watermark lastWatermark, ref Watermark currentWatermark, DataSet rsResult, ref int iRecordCount, ref string msgIncremental)
        {
            if (MappingSetting is null) throw new ArgumentNullException(nameof(MappingSetting));
            if (SystemSetting is null) throw new ArgumentNullException(nameof(SystemSetting));
            if (rsResult is null) throw new ArgumentNullException(nameof(rsResult));
            if (string.IsNullOrWhiteSpace(sSelect)) throw new ArgumentNullException(nameof(sSelect));
            // 1) メタデータ確保（Edm型判定の材料）
            GetMetadata();
            var msg = new System.Text.StringBuilder();
            msgIncremental = "";
            iRecordCount = 0;
            // 2) watermark
            lastWatermark = DataIntegratorUtils.LoadWatermark(SystemSetting.WorkerBasicSetting.ConfigFilePath, MappingSetting.MappingID);
            // If IsWatermarkValidForMapping rejects the stored watermark, it is discarded; with no
            // lower bound, everything up to the upper bound is fetched.
            if (!DataIntegratorUtils.IsWatermarkValidForMapping(lastWatermark, MappingSetting)) lastWatermark = null;
            if (currentWatermark is null) currentWatermark = new Watermark();
            // currentWatermark gets its mode and upper bound before the column check below, so it
            // is set even when the method returns early.
            currentWatermark.Mode = Watermark.WatermarkMode.Utc;
            // Upper境界用（current）: サーバ時刻をUTC化して記録/比較に使う
            DateTimeOffset nowUtc;
            try
            {
                var serverNow = DateTimeOffset.MinValue;
                long scnDummy = 0;
                // Server time comes from the Date header of a $metadata request. Any exception
                // from that request falls back to the local UTC clock.
                GetCurrentScnAndTime(ref scnDummy, ref serverNow);
                nowUtc = serverNow == DateTimeOffset.MinValue ? DateTimeOffset.UtcNow : serverNow;
            }
            catch
            {
                nowUtc = DateTimeOffset.UtcNow;
            }
            // LSN/SCN はODataでは不要。互換/ログ用に0固定
            currentWatermark.LastScn = 0;
            // DB差分は DateTimeOffset（UTC）として扱う
            currentWatermark.LastDateTimeOffset = nowUtc;
            // 3) 条件列名
            var colName = (MappingSetting.TableIncrementalKeyFrom ?? "").Trim();
            // Without an incremental column the method stops with only an error in msgIncremental;
            // rsResult is untouched and iRecordCount stays 0.
            if (string.IsNullOrEmpty(colName))
            {
                msg.AppendLine("ERROR: Incremental column is not selected.");
                msgIncremental = msg.ToString();
                return;
            }
            // 4) overlap秒
            int overlapSeconds = MappingSetting.IncrementalOverlapSeconds;
            // A negative overlap is treated as zero.
            if (overlapSeconds < 0) overlapSeconds = 0;
            // 5) Edm型判定（metadata）
            bool hasTz = HasTimeZoneOData(MappingSetting.ColumnsListFrom, colName);
            // 6) 上限/下限を OData リテラルに変換
            var upperUtc = currentWatermark.LastDateTimeOffsetUtc ?? DateTimeOffset.UtcNow;
            DateTimeOffset? lowerUtc = null;
            if (lastWatermark != null)
            {
                if (hasTz)
                {
                    // DateTimeOffset系：UTCで保持された lastWatermark をそのまま使う
                    if (lastWatermark.LastDateTimeOffsetUtc != null)
                        lowerUtc = lastWatermark.LastDateTimeOffsetUtc.Value;
                }
                else
                {
                    // DateTime系 : サーバローカル値を UTC に変換して扱いを統一（選択肢B）
                    if (lastWatermark.LastDatetimeDbLocal.HasValue)
                        lowerUtc = DataIntegratorUtils.ConvertServerLocalToUtc(lastWatermark.LastDatetimeDbLocal.Value);
                }
                // overlap（UTCベース）
                if (lowerUtc != null && overlapSeconds > 0)
                    lowerUtc = lowerUtc.Value.AddSeconds(-overlapSeconds);
            }
            // The literals depend on the OData version, so the request is built again when a
            // failed request swaps the version.
            string upperLit = null, lowerLit = null;
            // Builds the final request from the captured bounds and stores the literals it used in
            // upperLit and lowerLit, so the log always shows the latest build. With both bounds
            // the clause reads Col ge X and Col le Y. A table filter turns it into (filter) and
            // (Col ge X and Col le Y), and InjectOrMergeFilter then ANDs that with any $filter
            // already in sSelect.
            string BuildSelectFiltered()
            {
                upperLit = FormatOdataDateTimeLiteral(upperUtc, hasTimeZone: hasTz);
                lowerLit = lowerUtc != null ? FormatOdataDateTimeLiteral(lowerUtc.Value, hasTimeZone: hasTz) : null;
                // 7) $filter 組み立て
                // $filterで結果を変更することでTableFilterと差分の絞込みを同時に行う
                var mergedWhere = colName + " le " + upperLit;
                if (!string.IsNullOrEmpty(lowerLit))
                    mergedWhere = colName + " ge " + lowerLit + " and " + mergedWhere;
                // TableFilter を AND 連結して SELECT の $filter に反映
                if (!string.IsNullOrWhiteSpace(MappingSetting.TableFilterFrom))
                {
                    var tf = DataIntegratorUtils.RemoveLeadingWhere(MappingSetting.TableFilterFrom.Trim());
                    if (!string.IsNullOrWhiteSpace(tf))
                        mergedWhere = "(" + tf + ") and (" + mergedWhere + ")";
                }
                return InjectOrMergeFilter(sSelect, mergedWhere);
            }
            // The version used for the first build is kept, so the exception filter below can tell
            // whether the failed request swapped it.
            var usedVersion = _odataVersion;
            string selectFiltered = BuildSelectFiltered();
            // 診断ログ
            msg.AppendLine("ODataVersion=" + _odataVersion.ToString());
            msg.AppendLine("Mode=" + (hasTz ? "UTC(DateTimeOffset)" : "Localtime(DateTime)"));
            msg.AppendLine("IncrementalColumn=" + colName);
            msg.AppendLine("OverlapSeconds=" + overlapSeconds.ToString());
            msg.AppendLine("Upper=" + upperLit);
            if (!string.IsNullOrEmpty(lowerLit))
                msg.AppendLine("Lower=" + lowerLit);
            msg.AppendLine("Request=" + selectFiltered);
            // 8) 実行（既存 SelectData を利用）
            try
            {
                // The exception filter retries only when ExecuteOdataGetWithAutoFallback changed
                // _odataVersion during the failed call. Any other failure propagates with only the
                // first request in the log.
                try
                {
                    SelectData(selectFiltered, rsResult, ref iRecordCount);
                }
                catch (Exception) when (_odataVersion != usedVersion)
                {
                    // 版が切り替わった場合はリテラルを作り直して1回だけ再実行する
                    selectFiltered = BuildSelectFiltered();
                    msg.AppendLine("ODataVersion=" + _odataVersion.ToString());
                    msg.AppendLine("Request=" + selectFiltered);
                    try
                    {
                        SelectData(selectFiltered, rsResult, ref iRecordCount);
                    }
                    catch
                    {
                        // If the rebuilt request also fails, the version goes back to the one in
                        // force before, so a failed swap does not persist into later calls on this
                        // instance.
                        _odataVersion = usedVersion;
                        throw;
                    }
                }
            }
            finally
            {
                // The log is handed over on success and on failure alike, and includes the retried
                // request when there was one.
                msgIncremental = msg.ToString();
            }
        }
        #endregion
        /// <summary>
        /// Sends one GET and returns the body of a 2xx response, retrying at most twice: once with
        /// the verbose JSON Accept header after a media-type refusal, and once after swapping
        /// _odataVersion on a 400 or on a date-literal or parse error. The URL is sent unchanged on
        /// each retry; the swapped version matters to callers that rebuild their literals. Example:
        /// a 406 switches to verbose, a following 400 swaps the version and keeps the verbose
        /// header, and a third failure throws with that response's status and body.
        /// </summary>
        private string ExecuteOdataGetWithAutoFallback(string url, out HttpStatusCode sc, out WebHeaderCollection headers, Uri trustedOrigin)
        {
            sc = 0;
            headers = null;
            string lastBody = null;
            bool triedVersionSwap = false;
            bool triedAcceptFallback = false;
            string accept = GetPrimaryAccept();
            // urlは確定版（nextLinkも確定版で回す）前提
            for (int attempt = 0; attempt < 3; attempt++)
            {
                byte[] buf = ExecuteRequest(url, "GET", null, null, accept, out sc, out headers, trustedOrigin);
                // Bodies are decoded as UTF-8 whatever charset the response declares, and a null
                // buffer counts as an empty body.
                string body = buf == null ? "" : Encoding.UTF8.GetString(buf);
                lastBody = body;
                if ((int)sc >= 200 && (int)sc < 300) return body;
                // ---- ここから「406対策」と「版判定対策」 ----
                string lowerBody = (body ?? "").ToLowerInvariant();
                // (1) 406 等を返すサーバー向け
                if (!triedAcceptFallback && ShouldTryVerboseAccept(sc, lowerBody))
                {
                    triedAcceptFallback = true;
                    accept = GetVerboseAccept(); // application/json;odata=verbose
                                                 // 同じURLで再試行
                    continue;
                }
                // (2) VersionSwap は 1回だけ（無限ループ防止）
                if (!triedVersionSwap && ShouldSwapVersion(sc, lowerBody))
                {
                    triedVersionSwap = true;
                    SwapVersion();
                    if (!triedAcceptFallback)
                        accept = GetPrimaryAccept();
                    continue;
                }
                throw new Exception("OData GET failed: " + ((int)sc) + " " + sc + "\n" + body);
            }
            throw new Exception("OData GET failed after retries: " + ((int)sc) + " " + sc + "\n" + lastBody);
        }
        private string GetPrimaryAccept()
        {
            return "application/json";
        }
        private string GetVerboseAccept()
        {
            return "application/json;odata=verbose";
        }
        /// <summary>
        /// Status 406 or 415 qualifies, and so do error bodies that mention a refused media type or
        /// odata=verbose. bodyLower must already be lowercase to match these phrases.
        /// </summary>
        private bool ShouldTryVerboseAccept(HttpStatusCode sc, string bodyLower)
        {
            int code = (int)sc;
            // 典型：Not Acceptable / Unsupported Media
            if (code == 406 || code == 415) return true;
            // 本文に拒否系メッセージが混ざることがあるので保険
            if (bodyLower.Contains("not acceptable")) return true;
            if (bodyLower.Contains("unsupported media type")) return true;
            if (bodyLower.Contains("odata=verbose")) return true;
            return false;
        }
        /// <summary>
        /// Any 400 qualifies whatever its body. Other statuses qualify when the body names a V2
        /// date literal prefix, Edm.DateTime, or a parse or syntax error.
        /// </summary>
        private bool ShouldSwapVersion(HttpStatusCode sc, string bodyLower)
        {
            if (sc == HttpStatusCode.BadRequest) return true;
            if (bodyLower.Contains("datetimeoffset'")) return true;
            if (bodyLower.Contains("datetime'")) return true;
            if (bodyLower.Contains("edm.datetime")) return true;
            if (bodyLower.Contains("cannot parse")) return true;
            if (bodyLower.Contains("syntax error")) return true;
            return false;
        }
        /// <summary>
        /// Unknown and V4 both become V2, and V2 becomes V4.
        /// </summary>
        private void SwapVersion()
        {
            _odataVersion = (_odataVersion == ODataProtocolVersion.V2)
                ? ODataProtocolVersion.V4
                : ODataProtocolVersion.V2;
        }
        // ============================================================
        // OData には LSN/SCN がないため scn は 0 固定。サーバー時刻のみ取得する。
        // ============================================================
        // SCNの代替
        public override void GetCurrentScnAndTime(ref long scn, ref DateTimeOffset currentDatetimeOffsetUtc)
        {
            scn = 0;
            string metaUrl = BuildAbsoluteUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl, "$metadata");
            // ここでは GET するだけ（body は使わない）
            var body = ExecuteRequest(metaUrl, "GET", null, null, "application/xml", out HttpStatusCode sc, out WebHeaderCollection headers);
            // サーバ時刻として Response Header "Date" を採用（UTC化）
            DateTimeOffset nowUtc = DateTimeOffset.UtcNow;
            string dateHeader = null;
            // Reading the header is wrapped, so an exception from the collection indexer leaves
            // dateHeader null and the local clock in use.
            try { dateHeader = headers?["Date"]; } catch { }
            if (!string.IsNullOrEmpty(dateHeader))
            {
                DateTimeOffset parsed;
                // AssumeUniversal applies when the header text carries no offset. The exact r
                // pattern (RFC 1123) is a second attempt when the general parse fails.
                if (DateTimeOffset.TryParse(
                    dateHeader,
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal,
                    out parsed))
                {
                    nowUtc = parsed.ToUniversalTime();
                }
                else
                {
                    if (DateTimeOffset.TryParseExact(
                        dateHeader,
                        "r",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.AssumeUniversal,
                        out parsed))
                    {
                        nowUtc = parsed.ToUniversalTime();
                    }
                }
            }
            currentDatetimeOffsetUtc = nowUtc;
        }
        // ============================================================
        // Incremental helper
        // ============================================================
        /// <summary>
        /// Edm.DateTimeOffset（タイムゾーン保持）かどうかを判定します。
        /// Edm.DateTime（タイムゾーン非保持）は false になります。
        /// </summary>
        public static bool HasTimeZoneOData(List<TableColumnInfo> columnsList, string columnName)
        {
            // Column names are compared trimmed and ignoring case. A missing list, name, column or
            // type all give false, which SelectIncrementalData treats as Edm.DateTime.
            if (columnsList == null || columnsList.Count == 0) return false;
            if (string.IsNullOrWhiteSpace(columnName)) return false;
            var col = columnsList.FirstOrDefault(c => c != null
                && !string.IsNullOrWhiteSpace(c.ColumnName)
                && string.Equals(c.ColumnName.Trim(), columnName.Trim(), StringComparison.OrdinalIgnoreCase));
            if (col == null || string.IsNullOrWhiteSpace(col.ColumnType)) return false;
            return IsODataDateTimeOffsetType(col.ColumnType);
        }
        /// <summary>
        /// OData(EDM) の ColumnType 文字列が Edm.DateTimeOffset 相当かを判定する。
        /// 例: "Edm.DateTimeOffset", "Edm.DateTime", "DateTimeOffset" など
        /// </summary>
        public static bool IsODataDateTimeOffsetType(string columnType)
        {
            // A trailing ? and then a Collection(...) wrapper are stripped before the comparison,
            // e.g. Collection(Edm.DateTimeOffset)? becomes Edm.DateTimeOffset and gives true;
            // Edm.DateTime and every other type give false.
            if (string.IsNullOrWhiteSpace(columnType)) return false;
            string t = columnType.Trim();
            // よくある付加表現を少し吸収
            // 例: "Edm.DateTimeOffset?"
            if (t.EndsWith("?", StringComparison.Ordinal))
                t = t.Substring(0, t.Length - 1).Trim();
            // 例: "Collection(Edm.DateTimeOffset)" は要素型で判定
            if (t.StartsWith("Collection(", StringComparison.OrdinalIgnoreCase) && t.EndsWith(")"))
            {
                t = t.Substring("Collection(".Length, t.Length - "Collection(".Length - 1).Trim();
            }
            return t.Equals("Edm.DateTimeOffset", StringComparison.OrdinalIgnoreCase)
                || t.Equals("DateTimeOffset", StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns the cached $metadata while it is under ten minutes old. Otherwise it fetches
        /// $metadata with an XML Accept header through the shared executor, throws on a non-2xx
        /// status, parses the document and sets _odataVersion from it. A failed fetch or parse
        /// leaves the previous cache and version unchanged.
        /// </summary>
        private XDocument GetMetadata()
        {
            if (_metadataCache != null && (DateTime.UtcNow - _metadataFetchedAtUtc) < _metadataCacheTtl)
            {
                return _metadataCache;
            }
            string url = BuildAbsoluteUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl, "$metadata");
            // OData/$metadata は application/xml 前提
            byte[] buf = ExecuteRequest(url, "GET", null, null, "application/xml", out HttpStatusCode sc, out WebHeaderCollection headers);
            string body = buf == null ? "" : Encoding.UTF8.GetString(buf);
            if ((int)sc < 200 || (int)sc >= 300)
                throw new Exception("$metadata fetch failed: " + ((int)sc) + " " + sc + "\n" + body);
            var xdoc = XDocument.Parse(body);
            // バージョン検出
            _odataVersion = DetectODataVersion(xdoc, headers);
            _metadataCache = xdoc;
            _metadataFetchedAtUtc = DateTime.UtcNow;
            return _metadataCache;
        }

        // $metadata とレスポンスヘッダーから OData バージョンを判定する
        private static ODataProtocolVersion DetectODataVersion(XDocument metadata, WebHeaderCollection headers)
        {
            // ① $metadata に DataServiceVersion があれば v2 / edmx系
            var dataServices = metadata.Descendants()
                .FirstOrDefault(x => x.Name.LocalName == "DataServices");
            // Any DataServiceVersion attribute value counts as V2, e.g. 1.0 or 3.0 as well as 2.0.
            // Only when the attribute is absent do the response headers decide, and with neither
            // header the answer is V4.
            if (dataServices != null)
            {
                var dsv = dataServices.Attributes()
                    .FirstOrDefault(at => at.Name.LocalName == "DataServiceVersion");
                if (dsv != null)
                {
                    // 例: DataServiceVersion="2.0" → v2系
                    return ODataProtocolVersion.V2;
                }
            }
            // ② Response Header に OData-Version があれば v4
            try
            {
                // 例: "4.0"
                string odataVersion = headers?["OData-Version"];
                if (!string.IsNullOrEmpty(odataVersion))
                {
                    // Only the first character is checked, so 4.0 and 4.01 both give V4. A header
                    // such as 3.0 falls through to the DataServiceVersion header check.
                    if (odataVersion.StartsWith("4", StringComparison.Ordinal))
                        return ODataProtocolVersion.V4;
                }
                // 例: "2.0"
                string dsv = headers?["DataServiceVersion"];
                if (!string.IsNullOrEmpty(dsv))
                {
                    return ODataProtocolVersion.V2;
                }
            }
            catch
            {
                // ignore
            }
            // ③ 最終フォールバック
            return ODataProtocolVersion.V4;
        }

        /// <summary>
        /// Adds a string column for each key of the page's first row that the table lacks. Keys
        /// that appear only in later rows of the same page get no column, so AppendRows drops their
        /// values.
        /// </summary>
        private void EnsureSchemaFromFirstRow(DataTable table, List<Dictionary<string, string>> page)
        {
            if (page == null || page.Count == 0) return;
            foreach (var key in page[0].Keys)
            {
                if (string.IsNullOrEmpty(key)) continue;
                if (!table.Columns.Contains(key))
                {
                    table.Columns.Add(key, typeof(string));
                }
            }
        }
        /// <summary>
        /// Adds one row per dictionary, copying values only for keys that exist as columns. Null
        /// values become DBNull, and columns the row lacks keep the DBNull that NewRow gives them.
        /// </summary>
        private void AppendRows(DataTable table, List<Dictionary<string, string>> page)
        {
            if (page == null || page.Count == 0) return;
            foreach (var row in page)
            {
                DataRow dr = table.NewRow();
                foreach (var kv in row)
                {
                    if (table.Columns.Contains(kv.Key))
                    {
                        dr[kv.Key] = (object)kv.Value ?? DBNull.Value;
                    }
                }
                table.Rows.Add(dr);
            }
        }

        // odataJsonの解析（Newtonsoft.Json.Linq）
        private List<Dictionary<string, string>> ParseOdataPage(string json, out string nextLink)
        {
            // Recognises four shapes in this order: a V4 value array with @odata.nextLink, a V2
            // d.results array with __next, a lone V2 d object (one row), and a bare root array.
            // Any other JSON, and blank input, gives no rows and no nextLink.
            nextLink = null;
            var result = new List<Dictionary<string, string>>();
            if (string.IsNullOrWhiteSpace(json)) return result;
            JToken root;
            using (var sr = new StringReader(json))
            using (var jr = new JsonTextReader(sr))
            {
                // Date parsing is off, so date-like strings stay exactly as the server sent them
                // instead of becoming DateTime values that ToString would reformat.
                jr.DateParseHandling = DateParseHandling.None;
                root = JToken.ReadFrom(jr);
            }
            // v4: { "value": [...], "@odata.nextLink": "..." }
            JToken value = root["value"];
            if (value != null && value.Type == JTokenType.Array)
            {
                foreach (JToken t in (JArray)value)
                {
                    result.Add(ToRowDictionary(t));
                }
                // A missing @odata.nextLink casts to null, which ends the paging loop in
                // SelectData.
                nextLink = (string)root["@odata.nextLink"];
                return result;
            }
            // v2: { "d": { "results": [...], "__next": "..." } }
            JToken d = root["d"];
            if (d != null)
            {
                JToken results = d["results"];
                if (results != null && results.Type == JTokenType.Array)
                {
                    foreach (JToken t in (JArray)results)
                    {
                        result.Add(ToRowDictionary(t));
                    }
                    nextLink = (string)d["__next"];
                    return result;
                }
                // v2単独オブジェクトのケース
                if (d.Type == JTokenType.Object)
                {
                    result.Add(ToRowDictionary(d));
                    return result;
                }
            }
            // 最終手段：ルートが配列
            if (root.Type == JTokenType.Array)
            {
                foreach (JToken t in (JArray)root)
                {
                    result.Add(ToRowDictionary(t));
                }
            }
            return result;
        }
        /// <summary>
        /// Turns one JSON object into a case-insensitive map from name to string; anything that is
        /// not an object gives an empty map. V2 __metadata is skipped, JSON null becomes null,
        /// scalars use JValue.ToString, and nested objects or arrays become compact JSON such as
        /// {"a":1}. Names that differ only by case collapse into the last one.
        /// </summary>
        private Dictionary<string, string> ToRowDictionary(JToken row)
        {
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (row == null || row.Type != JTokenType.Object) return dict;
            foreach (JProperty p in ((JObject)row).Properties())
            {
                if (string.Equals(p.Name, "__metadata", StringComparison.OrdinalIgnoreCase)) continue;
                // 値は「表示用文字列」に寄せる
                if (p.Value == null || p.Value.Type == JTokenType.Null)
                {
                    dict[p.Name] = null;
                    continue;
                }
                // Date等も文字列にしていく
                if (p.Value is JValue jv)
                {
                    dict[p.Name] = jv.ToString();
                }
                else
                {
                    // 複雑型などはJSON文字列化して拾う
                    dict[p.Name] = p.Value.ToString(Formatting.None);
                }
            }
            return dict;
        }

        // ------------------------------------------------------------
        // $filter の注入/合成
        // ------------------------------------------------------------
        private string InjectOrMergeFilter(string sSelect, string newFilter)
        {
            // sSelect が「パス」でも「絶対URL」でも対応

            // 1) 入力正規化：余計な先頭/末尾空白を整理
            string raw = (sSelect ?? "").Trim();
            // 2) 絶対URLならそのまま Uri にできる
            //    相対パスならBaseUrlを付けてUri化
            string absolute = BuildAbsoluteUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl, raw);
            // Works on the absolute form of the path, ANDs newFilter with any existing $filter
            // (the key is found ignoring case), and rebuilds the query with every key and value
            // percent-encoded, e.g. spaces become %20. Relative input comes back relative to the
            // normalized BaseUrl, without a leading slash.
            Uri uri = new Uri(absolute);

            // 3) クエリ抽出
            //    例: /Product?$top=10&$filter=...
            string query = uri.Query;                                  // "?a=b" or ""
            // uri.Query supplies the parameters, while the path is cut from the raw string before
            // its first question mark, so the path text stays as written rather than in Uri's
            // escaped form.
            int queryStart = absolute.IndexOf('?');
            string path = queryStart >= 0 ? absolute.Substring(0, queryStart) : absolute; // クエリより前の部分

            // 4) query -> dictionary に正規化して編集（生文字列結合より壊れにくい）
            var kv = ParseQueryToDictionary(query);

            // 5) $filter をマージ論理（AND）で統合
            if (kv.TryGetValue("$filter", out var currentFilter) && !string.IsNullOrWhiteSpace(currentFilter))
            {
                // An existing filter such as Price gt 5 becomes (Price gt 5) and (newFilter), so
                // an or on either side can't bind across the and.
                kv["$filter"] = "(" + currentFilter + ") and (" + newFilter + ")";
            }
            else
            {
                kv["$filter"] = newFilter;
            }

            // 6) 再構築
            string rebuiltWithFragment = path + BuildQueryString(kv);

            // 「入力が相対ならベースを剥がして相対で返す」方針にする。
            if (IsAbsoluteUrl(raw))
            {
                return rebuiltWithFragment;
            }
            else
            {
                string basePrefix = NormalizeBaseUrl(FileStorageConfig.File_WebServiceApiSetting.BaseUrl);
                if (rebuiltWithFragment.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    // E.g. with a base ending in /svc, a rebuilt base/Products?query gives
                    // Products?query.
                    string rel = rebuiltWithFragment.Substring(basePrefix.Length);
                    if (rel.StartsWith("/")) rel = rel.Substring(1);
                    return rel;
                }
                else
                {
                    // When the rebuilt URL doesn't start with the base prefix, the original text
                    // comes back without the merged filter.
                    return raw; // 想定外なら保険で元を返す（挙動を変えない）
                }
            }
        }
        /// <summary>
        /// Splits a query on &amp; and on the first = of each pair, and unescapes both sides. Keys
        /// compare ignoring case, a repeated key keeps its last value, and a key without = gets an
        /// empty value. Blank input or a lone ? gives an empty map.
        /// </summary>
        private Dictionary<string, string> ParseQueryToDictionary(string query)
        {
            var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query)) return dict;

            // "?" を落として分割
            string q = query.StartsWith("?") ? query.Substring(1) : query;
            if (string.IsNullOrEmpty(q)) return dict;

            // 簡易分割（値内に & = が入ると壊れ得るが、ここでは最低限）
            var pairs = q.Split('&');
            foreach (var pair in pairs)
            {
                if (string.IsNullOrEmpty(pair)) continue;

                int idx = pair.IndexOf('=');
                if (idx < 0)
                {
                    // キーだけの query は通常ないが、来たら値空として扱う
                    dict[System.Uri.UnescapeDataString(pair)] = "";
                    continue;
                }

                string k = System.Uri.UnescapeDataString(pair.Substring(0, idx));
                string v = System.Uri.UnescapeDataString(pair.Substring(idx + 1));
                dict[k] = v;
            }

            return dict;
        }
        /// <summary>
        /// Joins the pairs in dictionary order as ?key=value&amp;..., escaping both sides with
        /// EscapeDataString. An empty map gives an empty string, so no ? is appended.
        /// </summary>
        private string BuildQueryString(Dictionary<string, string> kv)
        {
            if (kv == null || kv.Count == 0) return "";

            var sb = new System.Text.StringBuilder();
            sb.Append("?");

            bool first = true;
            foreach (var p in kv)
            {
                if (!first) sb.Append("&");
                first = false;

                sb.Append(System.Uri.EscapeDataString(p.Key ?? ""));
                sb.Append("=");
                sb.Append(System.Uri.EscapeDataString(p.Value ?? ""));
            }

            return sb.ToString();
        }

        // ------------------------------------------------------------
        // OData リテラル変換
        // ------------------------------------------------------------
        /// <summary>
        /// OData の $filter / キー に入れる形式に変換する。
        ///
        /// 方針（選択肢B）:
        /// 増分条件は OData サーバー側で評価されるため、V2 の DateTime 型はサーバーのローカル日時に合わせて比較する。
        ///
        /// - DateTimeOffset ; UTCのISO8601で出す
        /// - DateTime       ; V2 はサーバーのローカル日時の文字列、V4 は UTC の ISO8601 で出す
        /// </summary>
        private string FormatOdataDateTimeLiteral(DateTimeOffset utc, bool hasTimeZone)
        {
            // The version is fetched first while it is still Unknown. Detection always picks V2 or
            // V4, so after a successful fetch the branch below never sees Unknown.
            if (_odataVersion == ODataProtocolVersion.Unknown)
            {
                // 先に判定を確定させる（メタデータ取得で _odataVersion が決まる）
                GetMetadata();
            }
            // Four outputs, e.g. for the UTC time 02:02:22. V4 gives the bare form ending
            // T02:02:22Z for both types. V2 DateTimeOffset gives datetimeoffset'...T02:02:22Z'. V2
            // DateTime gives datetime'...' holding the server-local time without Z.
            if (_odataVersion == ODataProtocolVersion.V2)
            {
                return hasTimeZone
                    ? FormatOdataV2DateTimeOffset(utc)
                    : FormatOdataV2DateTime(utc);
            }
            else
            {
                return hasTimeZone
                    ? FormatOdataV4DateTimeOffset(utc)
                    : FormatOdataV4DateTime(utc);
            }
        }
        // V4
        private string FormatOdataV4DateTimeOffset(DateTimeOffset utc)
        {
            // 例: 2025-11-15T02:02:22Z
            return utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        }
        // V4 DateTime
        private string FormatOdataV4DateTime(DateTimeOffset utc)
        {
            // UTC（Z付き）で出す
            return utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }
        // V2
        private string FormatOdataV2DateTimeOffset(DateTimeOffset utc)
        {
            // The pattern drops fractional seconds, as the V4 formats do, so 10:00:00.900 is
            // written as 10:00:00.
            string s = utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            // v2で UTC表記の入力は末尾Zが必要
            return "datetimeoffset'" + s + "Z'";

        }
        // V2Naive
        private string FormatOdataV2DateTime(DateTimeOffset utc)
        {
            // 選択肢B：サーバーのローカル表記に変換して出す
            DateTimeOffset local = DataIntegratorUtils.ConvertUtcToServerLocal(utc.ToUniversalTime());
            //  入力値にZ(UTC)を添えず、サーバー側のローカル時刻として評価させたい
            string s = local.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            // The quoted text carries no offset, so the server compares it as a plain date and
            // time in its own local terms.
            return "datetime'" + s + "'";
        }
        /// <summary>
        /// Writing is not supported: this method and ExecuteQuery always throw.
        /// </summary>
        public override void UpdateTable(string sSelect, DataTable dtUpdate, int UpdateBatchSize, TableMappingSetting MappingSetting)
        {
            throw new Exception("Not supported Database");
        }
        public override void ExecuteQuery(string sSql, ref int iRecordCount, bool isNeedOpenConn)
        {
            throw new Exception("Not supported Database");
        }
        /// <summary>
        /// Limits the fetch to at most iRecordCount rows by setting $top in the URL, runs
        /// SelectData into a temporary DataSet, and replaces dtResult's columns and rows with a
        /// copy of that result.
        /// </summary>
        public override void SelectLimitedData(string sSelect, DataTable dtResult, int iRecordCount)
        {
            if (dtResult == null) throw new ArgumentNullException("dtResult");
            // OData：$top で件数を制限
            var limitedUrl = SetOrReplaceQueryOption(sSelect, "$top", iRecordCount.ToString());
            // SelectData の DataSet を経由してコピーする
            var ds = new DataSet();
            int count = iRecordCount;
            SelectData(limitedUrl, ds, ref count);
            if (ds.Tables.Count == 0)
            {
                dtResult.Clear();
                return;
            }
            var src = ds.Tables[0];
            dtResult.BeginLoadData();
            try
            {
                dtResult.Clear();
                // 元テーブルの列定義をコピーする
                dtResult.Columns.Clear();
                foreach (DataColumn c in src.Columns)
                {
                    // Every source column comes from SelectData as a string column, so most copied
                    // properties are defaults; copying them keeps dtResult's schema identical to
                    // the fetched table.
                    var dstCol = new DataColumn(c.ColumnName, c.DataType)
                    {
                        AllowDBNull = c.AllowDBNull,
                        AutoIncrement = c.AutoIncrement,
                        AutoIncrementSeed = c.AutoIncrementSeed,
                        AutoIncrementStep = c.AutoIncrementStep,
                        Caption = c.Caption,
                        DefaultValue = c.DefaultValue,
                        MaxLength = c.MaxLength,
                        ReadOnly = c.ReadOnly,
                        Unique = c.Unique
                    };
                    if (!string.IsNullOrEmpty(c.Expression))
                    {
                        dstCol.Expression = c.Expression;
                    }
                    foreach (var key in c.ExtendedProperties.Keys)
                    {
                        dstCol.ExtendedProperties[key] = c.ExtendedProperties[key];
                    }
                    dtResult.Columns.Add(dstCol);
                }
                foreach (DataRow r in src.Rows)
                {
                    // ImportRow copies the values by column name into the freshly built columns.
                    dtResult.ImportRow(r);
                }
            }
            finally
            {
                dtResult.EndLoadData();
            }
        }
        // $top / $filter / $orderby などを置換追記する
        private static string SetOrReplaceQueryOption(string url, string key, string value)
        {
            // Plain, case-sensitive text search for key=. E.g. with key $top and value 5,
            // Orders?$top=50&$skip=10 becomes Orders?$top=5&$skip=10, and Orders becomes
            // Orders?$top=5. Only the first occurrence is replaced.
            if (string.IsNullOrEmpty(url)) url = "";
            var kv = key + "=";
            int idx = url.IndexOf(kv, StringComparison.Ordinal);
            if (idx >= 0)
            {
                // 出現個所を置換
                var start = idx + kv.Length;
                var end = url.IndexOf("&", start, StringComparison.Ordinal);
                if (end < 0) end = url.Length;
                return url.Substring(0, start) + System.Uri.EscapeDataString(value) + url.Substring(end);
            }
            // 未出現は追記
            string sep = (url.IndexOf("?", StringComparison.Ordinal) >= 0) ? "&" : "?";
            return url + sep + key + "=" + System.Uri.EscapeDataString(value);
        }
        /// <summary>
        /// Success means $metadata could be fetched and parsed. Within ten minutes of an earlier
        /// fetch, it answers from the cache without contacting the server.
        /// </summary>
        public override void ConnectionTest()
        {
            // まず $metadata を取りに行く（OData の疎通確認として妥当）
            GetMetadata();
        }
        public override void SelectMetaData(string sSelect, DataTable dtResult, List<BindParameterSetting> ParameterMappings)
        {
        }
        public override void SelectDataWithBind(string sSelect, DataSet rsResult, ref int iRecordCount, DataSet rsInput, List<BindParameterSetting> ParameterMappings)
        {
        }
        // 共通の「絶対URL」解決関数：sSelect が "/Product" でもOK、BaseUrlを付与する
        // 呼び出し側は「相対パス or 絶対URL対応」とする。
        private string BuildAbsoluteUrl(string baseUrl, string pathOrUrl)
        {
            // BaseUrl must be set even when pathOrUrl is already absolute. A blank path gives the
            // base alone. Otherwise trailing slashes on the base and one leading slash on the path
            // are dropped and the two are joined with one slash, e.g. a base ending svc// and
            // /Products give svc/Products.
            if (string.IsNullOrWhiteSpace(baseUrl)) throw new Exception("BaseUrl is empty.");
            if (string.IsNullOrWhiteSpace(pathOrUrl)) return NormalizeBaseUrl(baseUrl);
            if (IsAbsoluteUrl(pathOrUrl)) return pathOrUrl;
            string b = NormalizeBaseUrl(baseUrl);
            string p = pathOrUrl.Trim();
            if (p.StartsWith("/")) p = p.Substring(1);
            return b + "/" + p;
        }
        private string NormalizeBaseUrl(string baseUrl)
        {
            string b = (baseUrl ?? "").Trim();
            // 末尾のスラッシュは落とす
            while (b.EndsWith("/")) b = b.Substring(0, b.Length - 1);
            return b;
        }
        /// <summary>
        /// Only http and https prefixes count as absolute, ignoring case; anything else is joined
        /// to BaseUrl.
        /// </summary>
        private bool IsAbsoluteUrl(string s)
        {
            return s.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                || s.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
        }
        // HTTP 実行（trustedOrigin 指定時は専用 Executor を使う）
        private byte[] ExecuteRequest(string url, string method, string contentType, byte[] body, string accept, out HttpStatusCode statusCode, out WebHeaderCollection responseHeaders, Uri trustedOrigin = null)
        {
            // With a trusted origin, a new HttpClientExecutor bound to it is created for this one
            // call; otherwise the shared instance runs the request. Both receive the web service
            // API setting and SystemEncryptionKey.
            var executor = trustedOrigin != null
                ? (IHttpExecutor)new HttpClientExecutor(trustedOrigin)
                : (IHttpExecutor)_http;
            return executor.Execute(
                url,
                new HttpMethod(method),
                contentType,
                body,
                accept,
                FileStorageConfig.File_WebServiceApiSetting,
                SystemEncryptionKey,
                out statusCode,
                out responseHeaders);
        }

        // ODataサーバーとの通信（認証・レスポンス返却含む）
        private byte[] ExecuteRequest_OLD(string url, string method, string contentType, byte[] body, string accept, out HttpStatusCode statusCode, out WebHeaderCollection responseHeaders)
        {
            // Sends the request with HttpWebRequest, five-minute connect and read/write timeouts,
            // gzip or deflate decompression, and the headers from ApplyAuthHeaders. An HTTP error
            // response is returned with its status and body like a success; only a failure with no
            // response, such as a DNS error, throws.
            statusCode = 0;
            responseHeaders = null;
            HttpWebResponse resp = null;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = method;
            if (!string.IsNullOrEmpty(contentType)) req.ContentType = contentType;
            if (!string.IsNullOrEmpty(accept)) req.Accept = accept;
            req.Timeout = 5 * 60 * 1000;
            req.ReadWriteTimeout = 5 * 60 * 1000;
            req.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            ApplyAuthHeaders(req);
            if (body != null)
            {
                req.ContentLength = body.Length;
                using (Stream st = req.GetRequestStream())
                {
                    st.Write(body, 0, body.Length);
                }
            }
            try
            {
                resp = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException we)
            {
                resp = we.Response as HttpWebResponse;
                if (resp == null) throw; // 通信自体の失敗（DNS等）
            }
            statusCode = resp.StatusCode;
            responseHeaders = resp.Headers;
            using (resp)
            using (Stream st = resp.GetResponseStream())
            using (MemoryStream ms = new MemoryStream())
            {
                if (st != null)
                {
                    // The body is copied in 8192-byte chunks, and a null stream gives an empty
                    // array.
                    byte[] tmp = new byte[8192];
                    int n;
                    while ((n = st.Read(tmp, 0, tmp.Length)) > 0)
                    {
                        ms.Write(tmp, 0, n);
                    }
                }
                return ms.ToArray();
            }
        }
        // ODataサーバーへの認証
        private void ApplyAuthHeaders(HttpWebRequest req)
        {
            // Without a web service API setting no authentication is applied. Each case below
            // handles one configured method, and Anonymous adds nothing.
            if (FileStorageConfig.File_WebServiceApiSetting == null) return;
            switch (FileStorageConfig.File_WebServiceApiSetting.AuthenticationWay)
            {
                case GardetraWebServiceApiAuthentication.Anonymous:
                    break;
                case GardetraWebServiceApiAuthentication.Basic:
                    {
                        // 暗号化されたパスワードを復号化してから認証
                        string pw = FileStorageConfig.File_WebServiceApiSetting.GetPassword(SystemEncryptionKey);
                        // Basic sends the Base64 of the UTF-8 text user:password, built from the
                        // decrypted password.
                        string raw = FileStorageConfig.File_WebServiceApiSetting.Username + ":" + pw;
                        string enc = Convert.ToBase64String(Encoding.UTF8.GetBytes(raw));
                        req.Headers["Authorization"] = "Basic " + enc;
                        break;
                    }
                case GardetraWebServiceApiAuthentication.ApiKey:
                    {
                        // 暗号化されたAPIキーを復号化してから認証
                        string ak = FileStorageConfig.File_WebServiceApiSetting.GetApiKey(SystemEncryptionKey);
                        // The API key header is set only when both its name and the decrypted key
                        // are non-blank; otherwise the request goes out without it.
                        if (!string.IsNullOrWhiteSpace(FileStorageConfig.File_WebServiceApiSetting.ApiKeyHeaderName) &&
                            !string.IsNullOrWhiteSpace(ak))
                        {
                            req.Headers[FileStorageConfig.File_WebServiceApiSetting.ApiKeyHeaderName] = ak;
                        }
                        break;
                    }
                case GardetraWebServiceApiAuthentication.JWT:
                    {
                        // トークンが無い場合は取得する
                        if (string.IsNullOrEmpty(_accessToken))
                        {
                            _accessToken = AcquireJwtAccessToken();
                        }
                        if (!string.IsNullOrEmpty(_accessToken))
                        {
                            req.Headers["Authorization"] = "Bearer " + _accessToken;
                        }
                        break;
                    }
                case GardetraWebServiceApiAuthentication.Digest:
                    {
                        // HttpWebRequest のDigestは「Credentials」で処理する
                        // 暗号化されたパスワードを復号化してから認証
                        string pw = FileStorageConfig.File_WebServiceApiSetting.GetPassword(SystemEncryptionKey);
                        // Digest uses Credentials so HttpWebRequest answers the server's challenge
                        // itself. A null user name or password becomes an empty string.
                        req.Credentials = new NetworkCredential(FileStorageConfig.File_WebServiceApiSetting.Username ?? "", pw ?? "");
                        break;
                    }
            }
        }
        /// <summary>
        /// Requests a token with the configured grant type, token URL, client id, user name and
        /// scope. The client secret and password are decrypted with SystemEncryptionKey first.
        /// </summary>
        private string AcquireJwtAccessToken()
        {
            // Webサーバーのトークンを取得
            return HttpClientExecutor.GetJwtToken(FileStorageConfig.File_WebServiceApiSetting.JWTGrantType
                , FileStorageConfig.File_WebServiceApiSetting.JWTTokenUrl
                , FileStorageConfig.File_WebServiceApiSetting.ClientId
                , FileStorageConfig.File_WebServiceApiSetting.GetClientSecret(SystemEncryptionKey)
                , FileStorageConfig.File_WebServiceApiSetting.Username
                , FileStorageConfig.File_WebServiceApiSetting.GetPassword(SystemEncryptionKey)
                , FileStorageConfig.File_WebServiceApiSetting.Scope);
        }
    }
}
