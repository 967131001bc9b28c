/*
 * Hashes and masks column values for privacy. NeedsHmac decides whether a column's transforms
 * reach a keyed HMAC-SHA256 step, and Prepare then derives a 32-byte key from the installation's
 * system id with HKDF and stores it on the shared context. Hash reads that key, so Prepare must
 * run before any HMAC hashing; RequireReady only checks that the key is present. ValidateTarget
 * rejects target column types that cannot hold the 64-character hex digest. Temporary key, input
 * and digest byte arrays are zeroed once used.
 */
namespace DataIntegratorCommon.Utils
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using DataIntegratorCommon.Setting;

    /// <summary>
    /// Thrown when the HMAC key is absent, has the wrong length, or cannot be derived.
    /// </summary>
    public sealed class ColumnHashKeyException : InvalidOperationException
    {
        public ColumnHashKeyException()
            : base(ColumnValueText.Get("HashKeyUnavailable")) { }
    }

    public static class ColumnValuePrivacy
    {
        /// <summary>
        /// No byte-order mark, and encoding throws on invalid input such as a lone surrogate
        /// instead of silently substituting.
        /// </summary>
        private static readonly UTF8Encoding Utf8 = new UTF8Encoding(false, true);

        /// <summary>
        /// A linear configuration counts any enabled HMAC step. A graph counts only enabled steps
        /// reachable from the output through StepResult operands, so unreachable HMAC steps need no
        /// key.
        /// </summary>
        public static bool NeedsHmac(ColumnValueSettings value)
        {
            if (value?.Transforms == null) return false;
            if (!value.IsGraph)
                return value.Transforms.Any(s => s.Enabled && s.Kind == ColumnTransformKind.Hash
                    && s.HashAlgorithm == ColumnHashAlgorithm.HmacSha256);
            if (value.OutputValue?.Mode != ColumnOperandMode.StepResult) return false;
            var pending = new Stack<string>();
            var seen = new HashSet<string>(StringComparer.Ordinal);
            pending.Push(value.OutputValue.StepId);
            while (pending.Count > 0)
            {
                var id = pending.Pop();
                // Skipping ids already seen makes cyclic step references terminate.
                if (!seen.Add(id)) continue;
                var step = value.Transforms.FirstOrDefault(s => s.Id == id && s.Enabled);
                // Missing or disabled steps end that branch of the walk.
                if (step == null) continue;
                if (step.Kind == ColumnTransformKind.Hash
                    && step.HashAlgorithm == ColumnHashAlgorithm.HmacSha256) return true;
                foreach (var item in ColumnValueGraph.Operands(step))
                    if (item.Mode == ColumnOperandMode.StepResult) pending.Push(item.StepId);
            }
            return false;
        }

        /// <summary>
        /// Requires exactly 32 bytes, the length Prepare derives.
        /// </summary>
        public static void RequireReady(ColumnValueSettings value,
            ColumnValueContext context)
        {
            if (NeedsHmac(value) && (context?.HashKey == null
                    || context.HashKey.Length != 32))
                throw new ColumnHashKeyException();
        }

        /// <summary>
        /// Every non-null setting is validated first, so a bad configuration fails even when no key
        /// is needed. If nothing needs HMAC, the method returns without touching the context.
        /// </summary>
        public static void Prepare(IEnumerable<ColumnValueSettings> values,
            ColumnValueContext context, GardetraSystemSettings settings)
        {
            var items = values.Where(v => v != null).ToList();
            foreach (var item in items) ColumnValueEngine.Validate(item);
            if (!items.Any(NeedsHmac)) return;
            if (context == null) throw new ColumnHashKeyException();
            byte[] material = null, key = null;
            try
            {
                var installation = settings?.MappingExecutionSettings
                    ?.RequireSystemId();
                if (string.IsNullOrEmpty(installation)) throw new ColumnHashKeyException();
                material = Utf8.GetBytes(installation);
                key = Hkdf(material, Utf8.GetBytes("GARDETRA.ColumnHash.Extract.v1"),
                    Utf8.GetBytes("GARDETRA.ColumnValue.HMACSHA256.v1"), 32);
                context.Dispose();
                context.HashKey = key;
                // Clearing the local reference stops the finally block from zeroing the array the
                // context now holds.
                key = null;
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException)
                && !(ex is System.Threading.ThreadAbortException))
            {
                // Any failure except out-of-memory or thread abort disposes the context and is
                // reported as ColumnHashKeyException, replacing the original exception.
                context.Dispose();
                throw new ColumnHashKeyException();
            }
            finally
            {
                if (material != null) Array.Clear(material, 0, material.Length);
                if (key != null) Array.Clear(key, 0, key.Length);
            }
        }

        /// <summary>
        /// HKDF with HMAC-SHA256. The extract step sets prk = HMAC(salt, material). Each expand
        /// block is HMAC(prk, previous block + info + counter byte). Because the counter is one
        /// byte, at most 255 blocks of 32 bytes (8160) are allowed. For length 40, two blocks give
        /// 32 + 8 bytes.
        /// </summary>
        internal static byte[] Hkdf(byte[] material, byte[] salt, byte[] info,
            int length)
        {
            if (length < 1 || length > 255 * 32)
                throw new ArgumentOutOfRangeException(nameof(length));
            byte[] prk = null, previous = new byte[0], data = null;
            try
            {
                using (var extract = new HMACSHA256(salt)) prk = extract.ComputeHash(material);
                var result = new byte[length];
                int offset = 0;
                using (var expand = new HMACSHA256(prk))
                    for (int counter = 1; offset < length; counter++)
                    {
                        data = new byte[previous.Length + info.Length + 1];
                        Buffer.BlockCopy(previous, 0, data, 0, previous.Length);
                        Buffer.BlockCopy(info, 0, data, previous.Length, info.Length);
                        data[data.Length - 1] = (byte)counter;
                        var block = expand.ComputeHash(data);
                        // Each superseded block is zeroed before the new one replaces it.
                        Array.Clear(previous, 0, previous.Length);
                        previous = block;
                        var count = Math.Min(previous.Length, length - offset);
                        Buffer.BlockCopy(previous, 0, result, offset, count);
                        offset += count;
                        Array.Clear(data, 0, data.Length);
                        data = null;
                    }
                return result;
            }
            finally
            {
                if (prk != null) Array.Clear(prk, 0, prk.Length);
                Array.Clear(previous, 0, previous.Length);
                if (data != null) Array.Clear(data, 0, data.Length);
            }
        }

        /// <summary>
        /// Returns the SHA-256 or HMAC-SHA256 digest of the UTF-8 input as lowercase hex. The HMAC
        /// path depends on a key already placed on the context by Prepare.
        /// </summary>
        internal static string Hash(string input, ColumnTransformStep step,
            ColumnValueContext context)
        {
            ColumnValueEngine.ValidateStep(step);
            var bytes = Utf8.GetBytes(input);
            byte[] value = null;
            try
            {
                if (step.HashAlgorithm == ColumnHashAlgorithm.HmacSha256)
                {
                    if (context?.HashKey == null) throw new ColumnHashKeyException();
                    using (var hmac = new HMACSHA256(context.HashKey))
                        value = hmac.ComputeHash(bytes);
                }
                else using (var sha = SHA256.Create()) value = sha.ComputeHash(bytes);
                // BitConverter yields "AB-CD-…", so removing dashes and lowercasing leaves 64 hex
                // characters for a 32-byte digest.
                return BitConverter.ToString(value).Replace("-", "").ToLowerInvariant();
            }
            finally { Array.Clear(bytes, 0, bytes.Length); if (value != null) Array.Clear(value, 0, value.Length); }
        }

        /// <summary>
        /// Counts characters as code points, with a surrogate pair counting as one. It keeps the
        /// configured leading and trailing counts and replaces the rest with the first
        /// MaskCharacter.
        /// </summary>
        internal static string Mask(string input, ColumnTransformStep step)
        {
            ColumnValueEngine.ValidateStep(step);
            var boundary = new List<int>();
            for (int i = 0; i < input.Length; i++)
            {
                boundary.Add(i);
                if (char.IsHighSurrogate(input[i]) && i + 1 < input.Length
                        && char.IsLowSurrogate(input[i + 1])) i++;
                else if (char.IsSurrogate(input[i]))
                    throw new ColumnValueException(ColumnValueText.Get("MaskUnicode"));
            }
            boundary.Add(input.Length);
            // For "a😀b", boundary is [0,1,3,4], so characters is 3 and the emoji is never split.
            int characters = boundary.Count - 1;
            // Counts that are not set (per ShouldSerialize) default to 0.
            int start = step.ShouldSerializeMaskKeepStart() ? step.MaskKeepStart : 0;
            int end = step.ShouldSerializeMaskKeepEnd() ? step.MaskKeepEnd : 0;
            // If the kept parts would cover the whole value, everything is masked. For "12345",
            // start 2 and end 3 gives "*****", while start 2 and end 1 gives "12**5". The long
            // addition prevents int overflow.
            if ((long)start + end >= characters) start = end = 0;
            return input.Substring(0, boundary[start])
                + new string(step.MaskCharacter[0], characters - start - end)
                + input.Substring(boundary[characters - end]);
        }

        /// <summary>
        /// The result step is the step named by the output in a graph, or the last enabled step
        /// otherwise. Only a Hash result is checked.
        /// </summary>
        public static void ValidateTarget(ColumnValueSettings value, string type)
        {
            if (value == null || string.IsNullOrEmpty(type)) return;
            var result = value.IsGraph
                ? (value.OutputValue?.Mode == ColumnOperandMode.StepResult
                    ? value.Transforms.FirstOrDefault(s => s.Id == value.OutputValue.StepId && s.Enabled)
                    : null)
                : value.Transforms.LastOrDefault(s => s.Enabled);
            if (result == null || result.Kind != ColumnTransformKind.Hash) return;
            // VARCHAR(50) is rejected because it is shorter than the 64-character digest, while
            // NVARCHAR(64) passes. Lengths that do not parse as plain digits skip this check.
            var match = Regex.Match(type, @"^\s*(?:N?VARCHAR2?|N?CHAR|CHARACTER VARYING)\s*\(\s*(\d+)",
                RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            if (match.Success && long.TryParse(match.Groups[1].Value,
                    System.Globalization.NumberStyles.None,
                    System.Globalization.CultureInfo.InvariantCulture, out long length) && length < 64)
                throw new ColumnValueException(ColumnValueText.Get("HashTargetLength"));
            // The word boundary means INT matches "INT" but not "INTERVAL".
            if (Regex.IsMatch(type,
                    @"^\s*(?:NUMBER|DECIMAL|NUMERIC|INTEGER|INT|BIGINT|SMALLINT|TINYINT|FLOAT|REAL|DOUBLE|DATE|TIMESTAMP|DATETIME|BOOLEAN|BOOL|BIT|MONEY)\b",
                    RegexOptions.IgnoreCase | RegexOptions.CultureInvariant))
                throw new ColumnValueException(ColumnValueText.Get("HashTargetType"));
        }
    }
}
