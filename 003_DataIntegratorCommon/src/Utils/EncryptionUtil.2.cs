/*
 * Encrypts and decrypts strings with AES-128 in CBC mode. The 16-byte key is cut from a
 * passphrase, and the IV is computed from a seed with HMAC-SHA1 under that key. SerializerBytes
 * frames the string with an ASCII header and a version byte before encrypting. DeserializerBytes
 * decrypts, reads that frame, and falls back to a single-string NRBF record for data without the
 * header. Decryption returns an empty string instead of throwing for empty, oversized, wrongly
 * keyed or malformed input.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Formats.Nrbf;
using System.Security.Cryptography;

namespace DataIntegratorCommon.Utils
{
    public static class EncryptionUtil
    {

        /// <summary>
        /// 16 길이의 키를 생성한다.
        /// </summary>
        internal static string GetDefaultEncryptKey()
        {
            // Draws PskLength alphanumeric characters from a cryptographic random source, so each
            // character maps to one key byte.
            return RandomNumberGenerator.GetString("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", PskLength);
        }

        /// <summary>
        /// With one key, the key also serves as the IV seed, so the arguments must match those of
        /// the SerializerBytes call that produced src.
        /// </summary>
        internal static string DeserializerBytes(this byte[] src, string sKey)
        {
            return DeserializerBytes(src, sKey, sKey);
        }

        internal static string DeserializerBytes(this byte[] src, string sKey, string sSeed)
        {
            if (src == null || src.Length == 0)
                return string.Empty;

            try
            {
                // PKCS7 pads ciphertext to whole 16-byte blocks, so a length that is not a
                // multiple of 16 cannot decrypt. The largest allowed plaintext of 16 MiB pads to
                // 16 MiB plus one block, which is why PskLength is added to the cap.
                if (src.Length > MaximumPayloadBytes + PskLength || src.Length % PskLength != 0)
                    return string.Empty;

                var aesKey = GetAesKeyFromString(sKey);
                var plain = Decrypt(src, aesKey, CreateIV(aesKey, sSeed));
                if (plain.Length > MaximumPayloadBytes)
                    return string.Empty;

                // Example: the plaintext GARDETRA-STRING, then 0x01, then abc is 19 bytes. The
                // 15-byte header matches, byte 15 is the version, and the last 3 bytes decode as
                // abc.
                if (HasStringFormatHeader(plain))
                {
                    var headerLength = StringFormatHeader.Length;
                    if (plain.Length <= headerLength || plain[headerLength] != StringFormatVersion)
                        throw new InvalidDataException("Unsupported encrypted string format version.");

                    // The strict UTF-8 decoder throws on invalid bytes, and the filter below turns
                    // that into an empty result.
                    return StringEncoding.GetString(plain, headerLength + 1, plain.Length - headerLength - 1);
                }

                // Read records written before the typed-string wrapper. Enable only
                // .NET's restricted PrimitiveTypeRecord<string> decoder.
                var legacy = ReadLegacyString(plain);
                return legacy;
            }
            catch (Exception ex) when (
                ex is CryptographicException ||
                ex is InvalidDataException ||
                ex is IOException ||
                ex is SerializationException ||
                ex is ArgumentException ||
                ex is NotSupportedException ||
                ex is FormatException ||
                ex is OverflowException)
            {
                // Each listed failure, including a wrong key that breaks the padding, gives the
                // same empty string as empty input, so callers cannot tell a failed decryption
                // from an empty value.
                return string.Empty;
            }
        }

        private static bool HasStringFormatHeader(byte[] bytes)
        {
            if (bytes.Length < StringFormatHeader.Length)
                return false;

            for (int i = 0; i < StringFormatHeader.Length; i++)
            {
                if (bytes[i] != StringFormatHeader[i])
                    return false;
            }

            return true;
        }

        private static string ReadLegacyString(byte[] bytes)
        {
            using (var legacy = new MemoryStream(bytes, writable: false))
            {
                // The bytes must begin with an NRBF payload header and decode to exactly one
                // string record that uses up the whole stream; anything else is rejected.
                if (!NrbfDecoder.StartsWithPayloadHeader(legacy))
                    throw new InvalidDataException("Unknown encrypted string format.");

                var record = NrbfDecoder.Decode(legacy, out var records, null, leaveOpen: true)
                    as PrimitiveTypeRecord<string>;

                if (record == null || records.Count != 1 || legacy.Position != legacy.Length)
                    throw new InvalidDataException("Only a single legacy string record is supported.");

                return record.Value;
            }
        }

        internal static byte[] SerializerBytes(this string value, string sKey)
        {
            return SerializerBytes(value, sKey, sKey);
        }

        /// <summary>
        /// Null gives null. Otherwise the plaintext is the header, the version byte and the strict
        /// UTF-8 bytes of value, encrypted with the key and an IV taken from the seed.
        /// </summary>
        internal static byte[] SerializerBytes(this string value, string sKey, string sSeed)
        {
            if (value == null)
                return null;

            var headerLength = StringFormatHeader.Length + 1;
            var valueByteCount = StringEncoding.GetByteCount(value);
            // The bound keeps the whole plaintext within MaximumPayloadBytes, so DeserializerBytes
            // accepts anything produced here. A string with unpaired surrogates throws from the
            // strict encoder.
            if (valueByteCount > MaximumPayloadBytes - headerLength)
                throw new InvalidDataException("String exceeds the supported encrypted size.");

            var plain = new byte[headerLength + valueByteCount];
            Array.Copy(StringFormatHeader, plain, StringFormatHeader.Length);
            plain[StringFormatHeader.Length] = StringFormatVersion;
            StringEncoding.GetBytes(value, 0, value.Length, plain, headerLength);

            var aesKey = GetAesKeyFromString(sKey);
            return Encrypt(plain, aesKey, CreateIV(aesKey, sSeed));
        }

        internal static byte[] Decrypt(byte[] src, byte[] AesKey, byte[] AesIV)
        {
            using (var Aes = CreateAes(AesKey, AesIV))
            {
                using (var objndecrypt = Aes.CreateDecryptor())
                {
                    return objndecrypt.TransformFinalBlock(src, 0, src.Length);
                }
            }
        }

        internal static byte[] Encrypt(byte[] src, byte[] AesKey, byte[] AesIV)
        {
            using (var Aes = CreateAes(AesKey, AesIV))
            {
                using (var objnencrypt = Aes.CreateEncryptor())
                {
                    return objnencrypt.TransformFinalBlock(src, 0, src.Length);
                }
            }
        }


        /// <summary>
        /// AES 암호화 객체
        /// </summary>
        private static AesCryptoServiceProvider CreateAes(byte[] key, byte[] iv)
        {
            // 128-bit blocks and a 128-bit key with CBC and PKCS7, so both the key and the IV must
            // be exactly 16 bytes.
            return new AesCryptoServiceProvider()
            {
                BlockSize = 128, KeySize = 128, IV = iv, Key = key, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7
            };
        }


        internal static byte[] GetAesKeyFromString(string AesKeyStr)
        {
            // The suffix pads short keys before the first 16 characters are taken. Example: key
            // abc becomes abc followed by the first 13 characters of the suffix, while a key of 16
            // or more characters uses only its own first 16.
            AesKeyStr += "SimpleDataIntegrator";
            var AesKey = Encoding.UTF8.GetBytes(AesKeyStr.Substring(0, PskLength));
            return AesKey;
        }

       
        internal static byte[] CreateIV(byte[] AesKey, string seed)
        {
            if (AesKey == null || string.IsNullOrEmpty(seed))
                return new byte[0];

            // HMAC-SHA1 gives 20 bytes and the first 16 form the IV, so the same key and seed
            // always produce the same IV.
            using (var hmac = new HMACSHA1(AesKey))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(seed));
                var iv = new byte[PskLength];
                Array.Copy(hash, iv, iv.Length);
                return iv;
            }
        }

        private const int PskLength = 16;  // 16 바이트 = 128비트 키
        /// <summary>
        /// 16 MiB cap on plaintext, both before encryption and after decryption.
        /// </summary>
        internal const int MaximumPayloadBytes = 16 * 1024 * 1024;
        private const byte StringFormatVersion = 1;
        private static readonly byte[] StringFormatHeader = Encoding.ASCII.GetBytes("GARDETRA-STRING");
        private static readonly Encoding StringEncoding = new UTF8Encoding(false, true);

    }
}
