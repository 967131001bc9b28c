/*
 * Encrypts strings to bytes and back with AES-128-CBC. The key is the first 16 characters of a
 * caller string extended by a fixed suffix, and the IV is taken from HMAC-SHA1 of a seed under
 * that key. SerializerBytes writes a header, a version byte and UTF-8 text before encrypting.
 * DeserializerBytes reverses this, also reads an older form holding a single NRBF string record,
 * and returns an empty string for the failure types it recognizes instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Formats.Nrbf;
using System.Text;

namespace DataIntegratorCommon.Utils {
    public static class EncryptionUtil {

        private const int PskLength = 16;
        private static readonly byte[] StringFormatHeader = Encoding.ASCII.GetBytes("GARDETRA-STRING");
        private static readonly Encoding StringEncoding = new UTF8Encoding(false, true);
        internal const int MaximumPayloadBytes = 16 * 1024 * 1024;
        private const byte StringFormatVersion = 1;

        /// <summary>
        /// The N form of a new GUID is 32 hex digits; upper-cased and cut to its first 16
        /// characters.
        /// </summary>
        internal static string GetDefaultEncryptKey() {
            return Guid.NewGuid().ToString("N").ToUpperInvariant().Substring(0, PskLength);
        }

        /// <summary>
        /// Single-key overload: the key also serves as the IV seed.
        /// </summary>
        internal static string DeserializerBytes(this byte[] src, string sKey) {
            return DeserializerBytes(src, sKey, sKey);
        }

        internal static string DeserializerBytes(this byte[] src, string sKey, string sSeed) {

            if (src == null || src.Length == 0) {
                return string.Empty;
            }

            try {

                // Ciphertext must be whole 16-byte blocks and no larger than the payload cap plus
                // one block, since PKCS7 adds 1 to 16 bytes; a plaintext of exactly 16 MiB
                // encrypts to 16 MiB + 16.
                if (src.Length > (16 * 1024 * 1024) + 16 || src.Length % 16 != 0) {
                    return string.Empty;
                }

                byte[] cValueBefore;
                byte[] AesKey = GetAesKeyFromString(sKey);
                byte[] AesIV = CreateIV(AesKey, sSeed);

                using (Aes cAes = CreateAes(AesKey, AesIV)) {
                    using (ICryptoTransform cCrypto = cAes.CreateDecryptor())
                    cValueBefore = cCrypto.TransformFinalBlock(src, 0, src.Length);
                }

                // Second limit, applied to the decrypted plaintext.
                if (cValueBefore.Length > MaximumPayloadBytes) {
                    return string.Empty;
                }

                // Current format: header, version byte 1, then strict UTF-8 text. Invalid UTF-8
                // throws DecoderFallbackException, which derives from ArgumentException, so the
                // filter below turns it into an empty string.
                if (HasStringFormatHeader(cValueBefore)) {
                    int headerLength = StringFormatHeader.Length;
                    if (cValueBefore.Length <= headerLength || cValueBefore[headerLength] != StringFormatVersion) {
                        throw new InvalidDataException("Unsupported encrypted string format version.");
                    }
                    return StringEncoding.GetString(
                        cValueBefore,
                        headerLength + 1,
                        cValueBefore.Length - headerLength - 1);
                }

                // Plaintext without the header is read as the legacy form.
                return ReadLegacyString(cValueBefore);
            } catch (Exception ex)
                when (ex is CryptographicException ||
                      ex is InvalidDataException ||
                      ex is IOException ||
                      ex is SerializationException ||
                      ex is ArgumentException ||
                      ex is NotSupportedException ||
                      ex is FormatException ||
                      ex is OverflowException) {
                // Wrong key or padding, bad format or bad text all end here; exception types not
                // listed in the filter propagate.
                return string.Empty;
            }

        }

        private static bool HasStringFormatHeader(byte[] bytes) {
            if (bytes.Length < StringFormatHeader.Length) {
                return false;
            }
            for (int index = 0; index < StringFormatHeader.Length; index++) {
                if (bytes[index] != StringFormatHeader[index]) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Accepts only an NRBF stream whose root is one string record, with no other records and
        /// no bytes after it; any other shape throws InvalidDataException.
        /// </summary>
        private static string ReadLegacyString(byte[] bytes) {
            using (MemoryStream input = new MemoryStream(bytes, false)) {
                if (!NrbfDecoder.StartsWithPayloadHeader(input)) {
                    throw new InvalidDataException("Unknown encrypted string format.");
                }
                IReadOnlyDictionary<SerializationRecordId, SerializationRecord> records;
                SerializationRecord root = NrbfDecoder.Decode(input, out records, options: null, leaveOpen: true);
                if (!(root is PrimitiveTypeRecord<string> value) || records.Count != 1 || input.Position != input.Length) {
                    throw new InvalidDataException("Only a single legacy string record is supported.");
                }
                return value.Value;
            }
        }

        internal static byte[] SerializerBytes(this string value, string sKey) {
            return SerializerBytes(value, sKey, sKey);
        }

        internal static byte[] SerializerBytes(this string value, string sKey, string sSeed) {

            if (value == null) {
                return null;
            }

            // Plaintext is header, version byte and UTF-8 text. Example: a 3-character ASCII
            // string gives 15 + 1 + 3 = 19 bytes, which PKCS7 pads to 32 bytes of ciphertext.
            int headerLength = StringFormatHeader.Length + 1;
            // The strict encoding throws EncoderFallbackException here for an unpaired surrogate,
            // and this method does not catch it.
            int byteCount = StringEncoding.GetByteCount(value);
            // Capping the plaintext at MaximumPayloadBytes keeps anything written here within the
            // size checks DeserializerBytes applies.
            if (byteCount > MaximumPayloadBytes - headerLength) {
                throw new InvalidDataException("String exceeds the supported encrypted size.");
            }
            byte[] cValueBefore = new byte[headerLength + byteCount];
            Array.Copy(StringFormatHeader, cValueBefore, StringFormatHeader.Length);
            cValueBefore[StringFormatHeader.Length] = StringFormatVersion;
            StringEncoding.GetBytes(value, 0, value.Length, cValueBefore, headerLength);

            byte[] AesKey = GetAesKeyFromString(sKey);
            byte[] AesIV = CreateIV(AesKey, sSeed);

            byte[] data = Encrypt(cValueBefore, AesKey, AesIV);

            return data;

        }

        /// <summary>
        /// Raw AES-CBC with no header handling; exceptions propagate to the caller.
        /// </summary>
        internal static byte[] Decrypt(byte[] src, byte[] AesKey,byte[] AesIV) {

            using (Aes cAes = CreateAes(AesKey, AesIV)) {
                using (ICryptoTransform cCrypto = cAes.CreateDecryptor())
                return cCrypto.TransformFinalBlock(src, 0, src.Length);
            }
        }

        internal static byte[] Encrypt(byte[] src, byte[] AesKey, byte[] AesIV) {
            using (Aes cAes = CreateAes(AesKey, AesIV)) {
                using (ICryptoTransform cCrypto = cAes.CreateEncryptor()) {
                    return cCrypto.TransformFinalBlock(src, 0, src.Length);
                }
            }
        }

        /// <summary>
        /// AES-128 in CBC mode with PKCS7 padding, so key and IV must each be 16 bytes.
        /// </summary>
        private static Aes CreateAes(byte[] key, byte[] iv) {
            return new AesCryptoServiceProvider {
                BlockSize = 128,
                KeySize = 128,
                IV = iv,
                Key = key,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7
            };
        }

        internal static byte[] GetAesKeyFromString(string AesKeyStr) {
            // The fixed 20-character suffix guarantees at least 16 characters, so Substring cannot
            // throw, and a shorter key is completed from the suffix; for example, "abc" is
            // followed by the suffix's first 13 characters.
            AesKeyStr += "SimpleDataIntegrator";
            return Encoding.UTF8.GetBytes(AesKeyStr.Substring(0, PskLength));
        }

        /// <summary>
        /// Returns an empty array when there is no key or seed; otherwise the IV is the first 16 of
        /// the 20 HMAC-SHA1 bytes of the UTF-8 seed under the AES key.
        /// </summary>
        internal static byte[] CreateIV(byte[] AesKey,string seed) {

            if (AesKey == null || string.IsNullOrEmpty(seed)) {
                return new byte[0];
            }

            using (HMACSHA1 hmac = new HMACSHA1(AesKey)) {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(seed));
                byte[] iv = new byte[PskLength];
                Array.Copy(hash, iv, iv.Length);
                return iv;
            }
        }

    }
}
