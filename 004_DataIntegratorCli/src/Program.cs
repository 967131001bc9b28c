/*
 * Serves as a command-line entry point with two modes: a legacy single-argument mode that runs one
 * table mapping copy, and a structured mode that parses "<target> <operation> --option value"
 * arguments, runs the matching command and prints one result document. In the structured mode,
 * Main silences Console.Out while CliArguments.Parse validates the arguments and
 * CliCommands.Execute runs, then writes the CliResult as JSON or as a status line followed by
 * JSON. CliException carries an issue code, exit code and path, which CliResult.Fail turns into
 * issues and next actions. JsonSupport reads JSON input with strict shape checks against the
 * target type, and CliFiles reads XML settings, writes files through a temporary file, hashes
 * content and restricts file access rules.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DataIntegratorCommon.Setting;
using DataIntegratorCommon.Utils;

namespace DataIntegratorCli
{
    static class Program
    {
        static int Main(string[] args)
        {
            // A single argument that is not an option, such as a mapping ID or name, takes the
            // legacy path, which prints progress straight to the console; "--help" or "--version"
            // alone continues to the structured path.
            if (args.Length == 1 && !args[0].StartsWith("--", StringComparison.Ordinal))
            {
                LegacyProgram.Run(args);
                return Environment.ExitCode;
            }

            // Output is UTF-8 without a BOM, and the true flag makes input decoding throw on
            // invalid bytes, which JsonSupport.Read reports as INVALID_INPUT when reading stdin.
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false, true);
            // Anything commands or libraries write to Console.Out is discarded until the finally
            // block restores the real writer, so stdout carries only the single result document.
            var realStdout = Console.Out;
            Console.SetOut(TextWriter.Null);
            // This is a rough guess made before parsing, so a parse failure still yields JSON when
            // "json" appears anywhere in args; after a successful parse the parsed --format value
            // replaces it.
            bool json = Array.IndexOf(args, "json") >= 0;
            var result = new CliResult();
            // Preset so that a result for a failed parse still names the attempted action; after
            // parsing it is overwritten with the dotted command turned back into words, e.g.
            // "mapping.exe" becomes "mapping exe".
            if (args.Length >= 2) result.Action = args[0] + " " + args[1];
            try
            {
                var parsed = CliArguments.Parse(args);
                json = parsed.Get("format", "text") == "json";
                // When --request-id is absent, a fresh 32-character hex GUID is used; JsonIgnore
                // keeps this field out of the printed document.
                result.RequestId = parsed.Get("request-id", Guid.NewGuid().ToString("N"));
                result.Action = parsed.Command.Replace('.', ' ');
                result.Caller = parsed.IsAi ? "ai" : "manual";
                // Execute also receives the result, so a command can add warnings, checks or
                // artifacts before its returned data is stored here.
                result.Data = CliCommands.Execute(parsed, result);
            }
            catch (CliException error)
            {
                // Expected failures keep their own code, exit code (3 by default) and path.
                result.Fail(error.Code, error.Message, error.ExitCode, error.Path, error.Details);
            }
            catch (Exception error)
            {
                // Any other exception becomes exit code 1 with only the exception type name in
                // details, so exception messages and stack traces never reach the output.
                result.Fail("INTERNAL_ERROR", "処理に失敗しました。設定・実行環境を確認してください。", 1, null, new { error = error.GetType().Name });
            }
            finally { Console.SetOut(realStdout); }
            // Runs after the finally has restored stdout; the text format is "action: status"
            // followed by the same JSON.
            realStdout.WriteLine(json ? JsonSupport.Stringify(result) : result.ToText());
            realStdout.Flush();
            // This is 0 unless Fail set another code.
            return result.ExitCode;
        }
    }

    static class LegacyProgram
    {
        /// <summary>
        /// Runs one mapping by ID or name using the worker settings and configuration files, and
        /// reports the outcome only through Environment.ExitCode: 1 for a management key problem or
        /// a failed copy, 2 for an unknown mapping, 0 on success. Exceptions other than
        /// ManagementKeyException are not caught here and leave Main.
        /// </summary>
        internal static void Run(string[] args)
        {
            Console.WriteLine("Start");
            string mpId = string.Empty;
            if (args.Length == 1)
            {
                mpId = args[0];
                Console.WriteLine("Mapping :{0}", mpId);
            }
            else
            {
                Console.WriteLine("Command argument error. ", mpId);
                return;
            }
            DataIntegratorCommon.Setting.GardetraSystemSettings system;
            // LoadSystemSetting only reads; RequireReady checks the management key the copy will need.
            try { system = DataIntegratorCommon.Utils.DataIntegratorUtils.LoadSystemSetting(DataIntegratorCommon.Utils.DataIntegratorUtils.LoadWorkerBasicSetting()); DataIntegratorCommon.Utils.ManagementKeySettings.RequireReady(system); }
            catch (DataIntegratorCommon.Utils.ManagementKeyException error) { Console.Error.WriteLine(error.Message); Environment.ExitCode = 1; return; }
            List<DataIntegratorCommon.Setting.ConnectionTaskSetting> connectionList = DataIntegratorCommon.Utils.DataIntegratorUtils.LoadConnectionSettingList(system.WorkerBasicSetting.ConfigFilePath);
            List<DataIntegratorCommon.Setting.TableMappingSetting> mappingList = DataIntegratorCommon.Utils.DataIntegratorUtils.LoadMappingSettingList(system.WorkerBasicSetting.ConfigFilePath);
            List<DataIntegratorCommon.Setting.MailTemplateSetting> templateList = DataIntegratorCommon.Utils.DataIntegratorUtils.LoadMailTemplateSettingList(system.WorkerBasicSetting.ConfigFilePath);
            DataIntegratorCommon.Utils.DataIntegratorUtils.LoadScheduleSettingList(system.WorkerBasicSetting.ConfigFilePath);
            DataIntegratorCommon.Setting.TableMappingSetting mappingSetting = new DataIntegratorCommon.Setting.TableMappingSetting();
            // A match by ID takes priority; the name is tried only when no mapping has that ID.
            if (!DataIntegratorCommon.Utils.DataIntegratorUtils.FindTableMappingSettingByID(mappingList, mpId, ref mappingSetting)
                && !DataIntegratorCommon.Utils.DataIntegratorUtils.FindTableMappingSettingByName(mappingList, mpId, ref mappingSetting))
            {
                Console.WriteLine(string.Format("Mapping not found.({0})", mpId));
                Environment.ExitCode = 2;
                return;
            }
            if (mappingSetting != null)
            {
                Console.WriteLine("Mapping ID :{0}", mappingSetting.MappingID);
                Console.WriteLine("Mapping Name :{0}", mappingSetting.MappingName);
                DataIntegratorCommon.Setting.ScheduleSetting scheduleSetting = new DataIntegratorCommon.Setting.ScheduleSetting();
                scheduleSetting.ScheduleName = "";
                DataIntegratorCommon.Setting.WorkerAgentSetting workerAgentSetting = new DataIntegratorCommon.Setting.WorkerAgentSetting();
                workerAgentSetting.WorkerAgentID = " GardetraCli";
                workerAgentSetting.WorkerAgentName = " GardetraCli";
                using (DataIntegratorCommon.Utils.DataIntegratorWorker worker = new DataIntegratorCommon.Utils.DataIntegratorWorker(system, mappingSetting, connectionList, templateList, workerAgentSetting, scheduleSetting, null, string.Empty))
                {
                    // The copy result is compared as an integer: only -1 counts as failure, and
                    // any other value sets exit code 0.
                    if ((int)worker.CopyData() != -1) Environment.ExitCode = 0; else Environment.ExitCode = 1;
                }
            }
            Console.WriteLine("End");
        }
    }

    /// <summary>
    /// Represents an expected, user-facing failure with a stable issue code. The default exit code
    /// 3 means the caller must supply or correct input; Main passes every field to CliResult.Fail.
    /// </summary>
    internal sealed class CliException : Exception
    {
        internal string Code;
        internal string Path;
        internal int ExitCode;
        internal object Details;
        internal CliException(string code, string message, int exitCode = 3, string path = null, object details = null) : base(message)
        {
            Code = code; ExitCode = exitCode; Path = path; Details = details;
        }
    }

    /// <summary>
    /// Holds the single document printed for each structured invocation. Its public fields
    /// serialize in camelCase through JsonSupport.Settings (for example nextActions), while
    /// RequestId and ExitCode stay out of the output.
    /// </summary>
    internal sealed class CliResult
    {
        public string SchemaVersion = "1.0";
        public string CliVersion = typeof(Program).Assembly.GetName().Version.ToString();
        [JsonIgnore]
        public string RequestId = Guid.NewGuid().ToString("N");
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string OperationId;
        public string Action = "";
        public string Caller = "manual";
        public string Status = "ok";
        public List<object> Issues = new List<object>();
        public List<object> Checks = new List<object>();
        public List<object> Artifacts = new List<object>();
        public object Data;
        public List<object> NextActions = new List<object>();
        [JsonIgnore]
        public int ExitCode;
        /// <summary>
        /// Exit code 3 sets status needs_input, attaches a provide_input fix to the issue and adds
        /// a matching next action tied to the issue code; any other code gives status error and a
        /// null fix. Each call appends, so issues accumulate, but Status and ExitCode reflect only
        /// the last call.
        /// </summary>
        internal void Fail(string code, string message, int exitCode, string path = null, object details = null)
        {
            ExitCode = exitCode;
            Status = exitCode == 3 ? "needs_input" : "error";
            Issues.Add(new { code, severity = "error", path, message, details, fix = exitCode == 3 ? new { action = "provide_input", message, path, details } : null });
            if (exitCode == 3) NextActions.Add(new { action = "provide_input", path, related_issue = code });
        }
        /// <summary>
        /// Warnings only add an issue and leave Status and ExitCode unchanged.
        /// </summary>
        internal void Warning(string code, string message, string path = null) { Issues.Add(new { code, severity = "warning", path, message }); }
        internal string ToText() { return Action + ": " + Status + Environment.NewLine + JsonSupport.Stringify(this); }
    }

    internal static class JsonSupport
    {
        /// <summary>
        /// Shared by writing and reading: unknown JSON members fail deserialization, no type names
        /// are read or written, and nesting beyond 64 levels is rejected. Dictionary keys and names
        /// set explicitly with JsonProperty keep their casing.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver { NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy { ProcessDictionaryKeys = false, OverrideSpecifiedNames = false } },
            Formatting = Formatting.Indented,
            TypeNameHandling = TypeNameHandling.None,
            DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
            MissingMemberHandling = MissingMemberHandling.Error,
            MaxDepth = 64
        };
        internal static string Stringify(object value) { return JsonConvert.SerializeObject(value, Settings); }
        /// <summary>
        /// Reads one JSON object from a file, or from stdin when path is "-", rejects any structure
        /// that does not match T, then deserializes it. I/O, decoding and JSON errors all become
        /// INVALID_INPUT with exit code 3, while size errors keep their own code.
        /// </summary>
        internal static T Read<T>(string path)
        {
            try
            {
                // For files, the byte size is checked before reading, so a file over 8 MiB
                // (8,388,608 bytes) is never loaded; stdin gets no such pre-check.
                string text = path == "-" ? Console.In.ReadToEnd() : (new FileInfo(path).Length > 8 * 1024 * 1024 ? throw new CliException("INPUT_TOO_LARGE", "入力は8MiB以下にしてください。") : File.ReadAllText(path, new UTF8Encoding(false, true)));
                // This second check counts characters and is the only size limit that applies to
                // stdin.
                if (text.Length > 8 * 1024 * 1024) throw new CliException("INPUT_TOO_LARGE", "入力は8MiB以下にしてください。");
                using (var reader = new StringReader(text))
                using (var json = new JsonTextReader(reader) { DateParseHandling = DateParseHandling.None, MaxDepth = 64 })
                {
                    // Exact duplicate property names fail here; names that differ only in case are
                    // caught later in CheckShape.
                    var token = JToken.Load(json, new JsonLoadSettings { DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error });
                    // An array or scalar at the root fails as invalid input.
                    if (!(token is JObject)) throw new JsonReaderException();
                    CheckShape(token, typeof(T));
                    // JToken.Load consumes only the root value, so any further token such as the
                    // second object in "{} {}" makes Read return true and the input is rejected.
                    if (json.Read()) throw new JsonReaderException();
                    return token.ToObject<T>(JsonSerializer.Create(Settings));
                }
            }
            catch (CliException) { throw; }
            catch (Exception error) when (error is IOException || error is JsonException || error is UnauthorizedAccessException || error is System.Text.DecoderFallbackException)
            { throw new CliException("INVALID_INPUT", "入力ファイルの形式、必須項目、アクセス権を確認してください。"); }
        }
        internal static void Write(string path, object value)
        {
            CliFiles.Write(path, Encoding.UTF8.GetBytes(Stringify(value)));
        }

        /// <summary>
        /// Recursively checks that JSON token kinds fit the declared types before deserialization,
        /// so conversions the serializer would otherwise accept, such as "5" for an int or 5 for a
        /// string, are rejected. Properties of the type that are absent from the JSON are not
        /// required.
        /// </summary>
        private static void CheckShape(JToken token, Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            // Null is accepted for reference types and Nullable<T>, but rejected for plain value
            // types such as int.
            if (token.Type == JTokenType.Null)
            {
                if (type.IsValueType && underlying == null) throw new JsonSerializationException();
                return;
            }
            type = underlying ?? type;
            if (type == typeof(string) || type == typeof(DateTimeOffset) || type == typeof(DateTime))
            { if (token.Type != JTokenType.String) throw new JsonSerializationException(); return; }
            if (type == typeof(bool)) { if (token.Type != JTokenType.Boolean) throw new JsonSerializationException(); return; }
            // Only integer tokens pass, so 1.0 or "1" fails for int and long.
            if (type == typeof(int) || type == typeof(long)) { if (token.Type != JTokenType.Integer) throw new JsonSerializationException(); return; }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (!(token is JArray)) throw new JsonSerializationException();
                foreach (JToken item in (JArray)token) CheckShape(item, type.GetGenericArguments()[0]);
                return;
            }
            // Every type not matched above is treated as an object and needs a JSON object.
            if (!(token is JObject)) throw new JsonSerializationException();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            { foreach (JProperty property in ((JObject)token).Properties()) CheckShape(property.Value, type.GetGenericArguments()[1]); return; }
            // Properties are matched to the type case-insensitively below, so "name" together with
            // "Name" in one object is rejected as ambiguous.
            if (((JObject)token).Properties().GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).Any(x => x.Count() > 1)) throw new JsonSerializationException();
            foreach (JProperty property in ((JObject)token).Properties())
            {
                // Each JSON property must correspond to a public property of the type, compared
                // ignoring case; unknown properties fail.
                var prop = type.GetProperties().SingleOrDefault(x => x.Name.Equals(property.Name, StringComparison.OrdinalIgnoreCase));
                if (prop == null) throw new JsonSerializationException();
                CheckShape(property.Value, prop.PropertyType);
            }
        }
    }

    /// <summary>
    /// Holds the validated option set for one command; values are keyed by option name without the
    /// leading dashes and compared case-sensitively.
    /// </summary>
    internal sealed class CliArguments
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.Ordinal);
        internal string Command;
        /// <summary>
        /// Parse stores "true" for this flag when --ai appears.
        /// </summary>
        internal bool IsAi { get { return Get("ai") == "true"; } }
        internal string Get(string name, string fallback = null) { string value; return values.TryGetValue(name, out value) ? value : fallback; }
        /// <summary>
        /// Missing, empty or whitespace-only values throw with exit code 3 and a path such as
        /// "/arguments/id" for --id.
        /// </summary>
        internal string Need(string name) { var value = Get(name); if (string.IsNullOrWhiteSpace(value)) throw new CliException("ARGUMENT_REQUIRED", "--" + name + " が必要です。", 3, "/arguments/" + name); return value; }
        /// <summary>
        /// Returns fallback only when the option is absent; a present value must parse as an
        /// integer in 1..max inclusive, so "0", "-3" or "abc" throws.
        /// </summary>
        internal int Number(string name, int fallback, int max = 10000)
        {
            var value = Get(name);
            if (value == null) return fallback;
            int result;
            if (!int.TryParse(value, out result) || result < 1 || result > max) throw new CliException("INVALID_ARGUMENT", "--" + name + " の範囲が不正です。");
            return result;
        }
        /// <summary>
        /// Exactly one of --id and --name is allowed: when both are absent or both present the two
        /// null tests are equal and it throws, and the one given must not be blank.
        /// </summary>
        internal void Selector() { if ((Get("id") == null) == (Get("name") == null)) throw new CliException("SELECTOR_REQUIRED", "--id または --name を一方だけ指定してください。"); if (string.IsNullOrWhiteSpace(Get("id", Get("name")))) throw new CliException("INVALID_SELECTOR", "ID・名前を空にできません。"); }
        internal static CliArguments Parse(string[] args)
        {
            var result = new CliArguments();
            // Help and version are the only commands accepted as a single argument, and they skip
            // all option checks.
            if (args.Length == 1 && (args[0] == "--help" || args[0] == "--version")) { result.Command = args[0] == "--help" ? "system.help" : "system.version"; return result; }
            if (args.Length < 2) throw new CliException("INVALID_ARGUMENT", "GardetraCli.exe <対象> <操作> [オプション] の形式で指定してください。");
            result.Command = args[0] + "." + args[1];
            string options;
            if (!CliCommands.Options.TryGetValue(result.Command, out options)) throw new CliException("UNKNOWN_COMMAND", "未定義の対象・操作です。--helpを確認してください。");
            // Combines the command's space-separated option names with four global options allowed
            // on every command; empty entries are dropped.
            var allowed = new HashSet<string>((options + " format request-id settings-file ai").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            for (int i = 2; i < args.Length; i++)
            {
                var item = args[i];
                if (!item.StartsWith("--", StringComparison.Ordinal) || !allowed.Contains(item.Substring(2))) throw new CliException("INVALID_ARGUMENT", "不明な引数、または引数値の不足があります。");
                var name = item.Substring(2);
                if (result.values.ContainsKey(name)) throw new CliException("DUPLICATE_ARGUMENT", "同じオプションを重複指定できません。");
                // --ai is the only option that takes no value.
                if (name == "ai") { result.values.Add(name, "true"); continue; }
                // A value may not start with "--", so "--id --name" fails instead of taking
                // "--name" as the id.
                if (i + 1 >= args.Length || args[i + 1].StartsWith("--", StringComparison.Ordinal)) throw new CliException("INVALID_ARGUMENT", "引数値の不足があります。");
                // The ++i consumes the value so the loop resumes at the next option.
                result.values.Add(name, args[++i]);
            }
            if (result.Get("format", "text") != "json" && result.Get("format", "text") != "text") throw new CliException("INVALID_FORMAT", "formatはtextまたはjsonです。");
            if (result.Get("request-id") != null) { if (string.IsNullOrWhiteSpace(result.Get("request-id")) || result.Get("request-id").Length > 128) throw new CliException("INVALID_REQUEST_ID", "要求IDは1～128文字です。"); }
            string required;
            // The required list is space-separated, and each listed option must be present and
            // non-blank.
            if (CliCommands.Required.TryGetValue(result.Command, out required)) foreach (var opt in required.Split(' ')) result.Need(opt);
            var selectorOptions = CliCommands.SelectorOptions(result.Command);
            if (selectorOptions.Length > 0)
            {
                // For commands with alternative target options, exactly one of them must be given,
                // and it must be non-blank.
                if (selectorOptions.Count(x => result.Get(x) != null) != 1) throw new CliException("SELECTOR_REQUIRED", "対象指定のオプションは一方だけ指定してください。");
                result.Need(selectorOptions.Single(x => result.Get(x) != null));
            }
            if (result.Command == "connection.set-secret" && result.Get("plan-file") != null) result.Need("connection-ref");
            // The parsed numbers are discarded; this only enforces the 1..10000 range up front.
            foreach (var name in new[] { "limit", "count", "max-days" }) if (result.Get(name) != null) result.Number(name, 1, 10000);
            // mapping.exe also gets the id/name check, and its timeout may be any positive int.
            if (result.Command == "mapping.exe") { result.Selector(); if (result.Get("timeout-seconds") != null) result.Number("timeout-seconds", 1, int.MaxValue); }
            return result;
        }
    }

    internal static class CliFiles
    {
        /// <summary>
        /// Deserializes a settings file with DTDs prohibited, no external resolution and a
        /// 32M-character cap. Read, permission and format failures become SETTINGS_UNREADABLE with
        /// exit code 4, with only the file name and exception type in details.
        /// </summary>
        internal static T ReadXml<T>(string path)
        {
            try
            {
                using (var reader = System.Xml.XmlReader.Create(path, new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null, MaxCharactersInDocument = 32 * 1024 * 1024L }))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (Exception error) when (error is IOException || error is InvalidOperationException || error is System.Xml.XmlException || error is UnauthorizedAccessException)
            { throw new CliException("SETTINGS_UNREADABLE", "設定ファイルを読み込めません。", 4, null, new { file = Path.GetFileName(path), error = error.GetType().Name }); }
        }
        /// <summary>
        /// Serializes using the runtime type of value. The writer is disposed before ToArray so its
        /// buffered output reaches the stream, and CloseOutput false keeps the MemoryStream usable
        /// for that call.
        /// </summary>
        internal static byte[] Xml(object value)
        {
            using (var memory = new MemoryStream())
            {
                using (var writer = System.Xml.XmlWriter.Create(memory, new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false }))
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                return memory.ToArray();
            }
        }
        /// <summary>
        /// Writes the bytes to a temporary file in the target's own folder, creating missing
        /// folders, and only then swaps that file in for the target. If any step fails, the finally
        /// block deletes the temporary file.
        /// </summary>
        internal static void Write(string path, byte[] bytes)
        {
            var fullPath = Path.GetFullPath(path); var folder = Path.GetDirectoryName(fullPath); Directory.CreateDirectory(folder);
            var temp = Path.Combine(folder, ".sdicli-" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                // Outside Mono, the existing target's access rules are copied onto the temporary
                // file before it takes the target's place; Flush(true) pushes the data to disk
                // before the swap.
                using (var stream = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None)) { if (File.Exists(fullPath) && Type.GetType("Mono.Runtime") == null) File.SetAccessControl(temp, File.GetAccessControl(fullPath)); stream.Write(bytes, 0, bytes.Length); stream.Flush(true); }
                // The null argument means no backup of the replaced file is kept.
                if (File.Exists(fullPath)) File.Replace(temp, fullPath, null); else File.Move(temp, fullPath);
            }
            finally { if (File.Exists(temp)) File.Delete(temp); }
        }
        /// <summary>
        /// Returns lowercase hex SHA-256, always 64 characters.
        /// </summary>
        internal static string Hash(byte[] value) { using (var sha = System.Security.Cryptography.SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(value)).Replace("-", "").ToLowerInvariant(); }
        internal static string HashText(string value) { return Hash(Encoding.UTF8.GetBytes(value)); }
        /// <summary>
        /// Returns null for a missing file, so callers can tell absence apart from any content,
        /// including an empty file.
        /// </summary>
        internal static string HashFile(string path) { return File.Exists(path) ? Hash(File.ReadAllBytes(path)) : null; }
        /// <summary>
        /// Accepts 1 to 128 characters of letters, digits, '-' or '_'. char.IsLetterOrDigit also
        /// accepts non-ASCII letters, so "設定_1" passes while "a.b" or "a b" fails.
        /// </summary>
        internal static string Id(string value) { if (string.IsNullOrWhiteSpace(value) || value.Length > 128 || value.Any(ch => !char.IsLetterOrDigit(ch) && ch != '-' && ch != '_')) throw new CliException("INVALID_ID", "IDの形式が不正です。"); return value; }
        internal static void Restrict(string path)
        {
            // Inherited rules are dropped and not copied. Afterwards only the current user, SYSTEM
            // and Administrators have access, each with full control. Mono has no Windows ACLs
            // or WindowsIdentity, so there the file keeps the permissions it was created with.
            if (Type.GetType("Mono.Runtime") != null) return;
            var definition = new System.Security.AccessControl.FileSecurity(); definition.SetAccessRuleProtection(true, false);
            foreach (var sid in new[] { System.Security.Principal.WindowsIdentity.GetCurrent().User, new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.LocalSystemSid, null), new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid, null) })
                definition.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(sid, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
            File.SetAccessControl(path, definition);
        }
    }
}
