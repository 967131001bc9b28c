/*
 * Keeps a stored last-run instant ("watermark") for Web API sources and lets request templates
 * refer to it. WebApiWatermarkContext carries that instant into the template evaluator.
 * WebApiWatermarkHelper detects watermark references in an endpoint or a POST text body, dry-runs
 * them, and loads the stored XML watermark file. Load rejects a file whose recorded request
 * signature differs from the one GetSourceSignature computes for the current request, so an edited
 * request cannot silently resume from an old position. Writers create the watermark with
 * CreateWatermark, hold AcquireLock's file lock, and save through WriteAtomic.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DataIntegratorCommon.Common;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    /// <summary>
    /// Holds one watermark instant, normalised to UTC, together with the machine time zone captured
    /// at construction; the evaluator reads it through the two DateTime properties.
    /// </summary>
    public sealed class WebApiWatermarkContext
    {
        public DateTimeOffset LastWatermarkUtc { get; }
        public TimeZoneInfo LocalTimeZone { get; }
        public DateTimeOffset? RequestStartedUtc { get; private set; }

        public WebApiWatermarkContext(DateTimeOffset lastWatermarkUtc)
        {
            // Normalising here means LastWatermarkUTCTime needs no conversion even when the caller
            // passed a non-zero offset.
            LastWatermarkUtc = lastWatermarkUtc.ToUniversalTime();
            LocalTimeZone = TimeZoneInfo.Local;
        }

        /// <summary>
        /// Kind Utc.
        /// </summary>
        public DateTime LastWatermarkUTCTime => LastWatermarkUtc.UtcDateTime;
        /// <summary>
        /// Wall time in LocalTimeZone with Kind Unspecified, because DateTimeOffset.DateTime drops
        /// the offset.
        /// </summary>
        public DateTime LastWatermarkLocalTime => TimeZoneInfo.ConvertTime(LastWatermarkUtc, LocalTimeZone).DateTime;

        public void MarkRequestStarted()
        {
            // Only the first call records the time; later calls keep it.
            if (RequestStartedUtc == null)
            {
                RequestStartedUtc = DateTimeOffset.UtcNow;
            }
        }
    }

    public static class WebApiWatermarkHelper
    {
        public const string SourceKind = "WebApi";
        /// <summary>
        /// Used when no watermark is stored and for the dry run in Validate.
        /// </summary>
        public static readonly DateTimeOffset DefaultWatermarkUtc = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        /// <summary>
        /// Matches any identifier starting with LastWatermark, including names the evaluator does
        /// not accept, so unknown variants are still detected.
        /// </summary>
        private static readonly Regex Variable = new Regex(@"\bLastWatermark[A-Za-z0-9_]*\b", RegexOptions.CultureInvariant);

        internal static bool ReferencesWatermark(string expression)
        {
            // Double-quoted literals, including backslash escapes, are blanked to "" first, so a
            // name inside a quoted format string is not counted as a reference.
            var withoutStrings = Regex.Replace(expression, @"""(?:\\.|[^""\\])*""", "\"\"");
            return Variable.IsMatch(withoutStrings);
        }

        public static bool ContainsVariable(string text, bool json = false)
        {
            if (string.IsNullOrEmpty(text)) return false;
            // In JSON mode only string values are scanned, not property names. Text that fails to
            // parse as JSON falls through to the plain scan below.
            if (json)
            {
                try
                {
                    return ContainsVariable(JToken.Parse(text));
                }
                catch (JsonReaderException)
                {
                }
            }
            // Takes the text after each "{" up to the next brace or the end of the text, so an
            // unclosed placeholder is still checked.
            foreach (Match match in Regex.Matches(text, @"\{([^{}]*)"))
            {
                if (ReferencesWatermark(match.Groups[1].Value))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool ContainsVariable(JToken token)
        {
            if (token.Type == JTokenType.String)
            {
                return ContainsVariable((string)token);
            }
            foreach (var child in token.Children())
            {
                if (ContainsVariable(child))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool UsesWatermark(string endpoint, WebRequestSetting request)
        {
            // The body counts only for a POST request with a Text body, and that body is scanned
            // as JSON when it parses.
            return ContainsVariable(endpoint) || (request != null
                && string.Equals(request.Method, "POST", StringComparison.OrdinalIgnoreCase)
                && request.RequestBodyType == CommonEnums.WebRequestBodyType.Text
                && ContainsVariable(request.BodyText, true));
        }

        public static bool IsWebApi(ConnectionTaskSetting connection)
        {
            // A null connection or a null storage config gives false.
            return connection?.FileStorageConfig?.FileStorageType == CommonEnums.GardetraFileStorageType.WEBSERVICEAPI;
        }

        public static void Validate(string endpoint, WebRequestSetting request)
        {
            // Evaluates against the default watermark and discards the output; only whether
            // evaluation throws matters.
            if (!UsesWatermark(endpoint, request)) return;
            var context = new WebApiWatermarkContext(DefaultWatermarkUtc);
            DataIntegratorUtils.EvaluateAndReplaceString(endpoint, context);
            if (string.Equals(request?.Method, "POST", StringComparison.OrdinalIgnoreCase)
                && request.RequestBodyType == CommonEnums.WebRequestBodyType.Text)
            {
                DataIntegratorUtils.EvaluateAndReplace(request.BodyText, context);
            }
        }

        public static Watermark Load(string configRoot, TableMappingSetting mapping,
            WebServiceApiSetting api = null, bool validateRequest = true)
        {
            var path = DataIntegratorUtils.GetSettingFileName(configRoot, CommonEnums.SettingFileType.Watermark, mapping.MappingID);
            // A missing file means no watermark yet, and CreateContext then uses the default.
            if (!File.Exists(path)) return null;
            Watermark watermark;
            // FileShare.Delete lets another process delete or rename the file while it is open
            // here.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete))
            {
                watermark = (Watermark)new XmlSerializer(typeof(Watermark)).Deserialize(stream);
            }
            // A file written for another source kind, mapping or source connection is ignored, as
            // if it were absent.
            if (watermark.SourceKind != SourceKind || watermark.MappingID != mapping.MappingID
                || watermark.ConnectionID != mapping.ConnectionIDFrom)
            {
                return null;
            }
            // A matching file must hold a UTC value; anything else is treated as corrupt rather
            // than ignored.
            if (!watermark.LastDateTimeOffset.HasValue || watermark.Mode != Watermark.WatermarkMode.Utc)
            {
                throw new InvalidDataException("Invalid Web API watermark.");
            }
            // With validation on, a watermark that has no signature, or whose signature no longer
            // matches the current request, is refused. A changed URL, header or body therefore
            // cannot resume from another request's position.
            if (validateRequest)
            {
                if (string.IsNullOrEmpty(watermark.WebApiSourceSignature))
                {
                    throw new InvalidOperationException(Properties.Resources.WebApiWatermarkRequestNotRecorded);
                }
                if (watermark.WebApiSourceSignature != GetSourceSignature(mapping, api))
                {
                    throw new InvalidOperationException(Properties.Resources.WebApiWatermarkRequestChanged);
                }
            }
            return watermark;
        }

        public static WebApiWatermarkContext CreateContext(string configRoot, TableMappingSetting mapping,
            WebServiceApiSetting api = null)
        {
            // Load validates the request, so a changed request throws here instead of falling back
            // to the default.
            var watermark = Load(configRoot, mapping, api);
            return new WebApiWatermarkContext(watermark?.LastDateTimeOffset ?? DefaultWatermarkUtc);
        }

        public static Watermark CreateWatermark(TableMappingSetting mapping, DateTimeOffset utc,
            WebServiceApiSetting api = null)
        {
            // The instant is normalised to UTC and stored with the current request signature;
            // LastUpdateTime comes from the local clock.
            return new Watermark
            {
                SourceKind = SourceKind,
                MappingID = mapping.MappingID,
                ConnectionID = mapping.ConnectionIDFrom,
                TableName = mapping.TableNameFrom,
                Mode = Watermark.WatermarkMode.Utc,
                TimeZoneId = "UTC",
                WebApiSourceSignature = GetSourceSignature(mapping, api),
                LastDateTimeOffset = utc.ToUniversalTime(),
                LastUpdateTime = DateTime.Now
            };
        }

        private static string GetSourceSignature(TableMappingSetting mapping, WebServiceApiSetting api)
        {
            // A missing request setting hashes like an empty one, and a null method counts as GET.
            // Uppercasing makes "post" and "POST" sign alike.
            var request = mapping.WebRequestSettingFrom ?? new WebRequestSetting();
            var method = (request.Method ?? "GET").ToUpperInvariant();
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                // BinaryWriter length-prefixes each string, so adjacent fields cannot run
                // together: "ab" then "c" hashes differently from "a" then "bc".
                writer.Write(api?.BaseUrl ?? "");
                writer.Write(mapping.TableNameFrom ?? "");
                writer.Write(method);
                // Headers with null or blank names are dropped. Names are trimmed, lowercased and
                // sorted ordinally, so header order and name case do not change the signature;
                // values are kept as written.
                var headers = request.Headers?.Where(header => header != null && !string.IsNullOrWhiteSpace(header.Key))
                    .Select(header => new { Name = header.Key.Trim().ToLowerInvariant(), Value = header.Value ?? "" })
                    .OrderBy(header => header.Name, StringComparer.Ordinal).ToList();
                // The marker and count are written only when headers exist, so a request without
                // headers hashes exactly as if this section were not there.
                if (headers != null && headers.Count > 0)
                {
                    writer.Write("headers-v1");
                    writer.Write(headers.Count);
                    foreach (var header in headers) { writer.Write(header.Name); writer.Write(header.Value); }
                }
                if (method == "POST")
                {
                    // The body type is part of the hash, so switching between body kinds changes
                    // the signature.
                    writer.Write((int)request.RequestBodyType);
                    if (request.RequestBodyType == CommonEnums.WebRequestBodyType.Text)
                    {
                        var body = request.BodyText ?? "";
                        try
                        {
                            // A body that is a single JSON value, optionally followed by comments,
                            // is rewritten without whitespace, so formatting edits leave the
                            // signature unchanged. DateParseHandling.None keeps date-like strings
                            // as written. Anything else, including trailing data, lands in the
                            // catch and is hashed as raw text.
                            using (var json = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
                            {
                                var token = JToken.ReadFrom(json);
                                while (json.Read())
                                {
                                    if (json.TokenType != JsonToken.Comment)
                                    {
                                        throw new JsonReaderException();
                                    }
                                }
                                body = token.ToString(Formatting.None);
                            }
                        }
                        catch (JsonReaderException)
                        {
                        }
                        writer.Write(body);
                    }
                    else if (request.RequestBodyType == CommonEnums.WebRequestBodyType.DbSelect)
                    {
                        // For DbSelect, the connection and SQL text identify the body.
                        writer.Write(request.ConnectionID ?? "");
                        writer.Write(request.SqlText ?? "");
                    }
                }
                using (var sha = System.Security.Cryptography.SHA256.Create())
                {
                    // SHA-256 of the written fields, Base64-encoded with a "v1:" prefix; Load
                    // compares it to the stored value by plain string equality.
                    return "v1:" + Convert.ToBase64String(sha.ComputeHash(stream.ToArray()));
                }
            }
        }

        /// <summary>
        /// The lock is the returned FileStream itself: FileShare.None makes a second open fail
        /// while it lives, and disposing it releases the lock. The lock file stays on disk.
        /// </summary>
        public static IDisposable AcquireLock(string configRoot, string mappingId)
        {
            if (string.IsNullOrWhiteSpace(mappingId))
            {
                throw new InvalidOperationException("Save the mapping before setting its watermark.");
            }
            // The lock file sits next to the watermark file, named after it with a ".webapi.lock"
            // suffix.
            var path = DataIntegratorUtils.GetSettingFileName(configRoot, CommonEnums.SettingFileType.Watermark, mappingId) + ".webapi.lock";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A sharing violation surfaces as IOException and is rethrown as
            // InvalidOperationException, with the original as the inner exception.
            try { return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
            catch (IOException e) { throw new InvalidOperationException("This mapping is running or its watermark is being edited. Try again after it finishes.", e); }
        }

        public static void WriteAtomic(string path, Watermark watermark)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A unique temporary name keeps concurrent writers from sharing a partial file, and
            // CreateNew refuses any file that already exists.
            var temporary = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try
            {
                using (var stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    new XmlSerializer(typeof(Watermark)).Serialize(stream, watermark);
                    // Flush(true) pushes the data to disk before the swap, so the file that
                    // replaces the old one is complete.
                    stream.Flush(true);
                }
                // File.Replace needs an existing destination and swaps the new file in without a
                // backup; the first write uses File.Move instead.
                if (File.Exists(path))
                {
                    File.Replace(temporary, path, null);
                }
                else
                {
                    File.Move(temporary, path);
                }
            }
            finally
            {
                // Removes the temporary file when the swap did not happen, e.g. after a
                // serialization or replace failure; after a successful swap it no longer exists.
                if (File.Exists(temporary)) File.Delete(temporary);
            }
        }
    }
}
