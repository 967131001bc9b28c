/*
 * Encrypts a ClientId string into a versioned, authenticated byte envelope and decrypts it again,
 * under either a random system key or a key derived from a customer password. Create picks or
 * derives the key and Encrypt writes the envelope. The key is then stored in the
 * GardetraWorkerBasicSetting as a machine-scoped DPAPI blob. Read later unwraps the stored keys,
 * matches one to the envelope by its key identifier and hands it to Decrypt, while
 * ReadWithCustomerKey and RegisterCustomerKey rederive the key from the password plus the salt and
 * iteration count carried in the envelope. Each reading method calls Parse first, so a malformed
 * envelope is rejected before any key is touched, and working copies of keys are cleared in
 * finally blocks.
 */
using System;
using System.IO;
using System.Runtime.Caching;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils {
    /// <summary>Management key setup could not be completed.</summary>
    public sealed class ManagementKeyException : Exception {
        /// <param name="message">User-facing explanation.</param>
        public ManagementKeyException(string message) : base(message) {
        }
        /// <summary>Creates an exception from localized text.</summary>
        public static ManagementKeyException FromResource(string name) {
            // Looks up "ManagementKey" + name, so FromResource("PasswordLength") reads
            // ManagementKeyPasswordLength; when that resource returns null the
            // ManagementKeySettingsUnavailable text is used instead.
            var resources = DataIntegratorCommon.Properties.Resources.ResourceManager;
            return new ManagementKeyException(resources.GetString("ManagementKey" + name)
                ?? resources.GetString("ManagementKeySettingsUnavailable"));
        }
    }

    /// <summary>Parses and encrypts the ClientId envelope.</summary>
    public static class ClientIdProtection {
        /// <summary>Password iterations for a newly created customer key.</summary>
        public const int PasswordIterations = 600000;
        /// <summary>
        /// Header that opens every envelope; IsProtected and Parse compare it byte by byte.
        /// </summary>
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("GARDETRA-CLIENTID");
        /// <summary>
        /// Strict UTF-8 without a BOM: invalid input throws EncoderFallbackException or
        /// DecoderFallbackException instead of being replaced, and Derive and Decrypt turn those
        /// into ManagementKeyException.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        /// <summary>
        /// Upper bound in bytes for both an envelope and a protected key blob, checked before any
        /// parsing or DPAPI call.
        /// </summary>
        private const int MaximumEnvelope = 8192;

        /// <summary>
        /// Parsed envelope fields; AuthenticatedLength is the offset where the 32-byte HMAC tag
        /// starts, which is also the length of the prefix the tag covers.
        /// </summary>
        private sealed class Envelope {
            internal ManagementKeyMode Mode; internal int Iterations;
            internal byte[] Salt, Id, Iv, Cipher, Tag; internal int AuthenticatedLength;
        }

        /// <summary>Returns true when a value starts with the ClientId envelope header.</summary>
        /// <param name="value">Encrypted ClientId.</param>
        public static bool IsProtected(byte[] value) {
            // Only the header is checked, so a value that passes here may still fail Parse.
            if (value == null || value.Length < Magic.Length) {
                return false;
            }
            for (int index = 0; index < Magic.Length; index++) {
                if (value[index] != Magic[index]) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Returns the key mode recorded in the envelope.</summary>
        /// <param name="value">Encrypted ClientId.</param>
        public static ManagementKeyMode GetMode(byte[] value) {
            return Parse(value).Mode;
        }

        /// <summary>Returns the key identifier used by the envelope.</summary>
        /// <param name="value">Encrypted ClientId.</param>
        public static string GetKeyId(byte[] value) {
            // After a successful Parse the identifier is exactly 16 bytes, so the result is always
            // 24 Base64 characters.
            return Convert.ToBase64String(Parse(value).Id);
        }

        /// <summary>Creates cryptographically secure random bytes.</summary>
        public static byte[] RandomBytes(int length) {
            // A length of zero gives an empty array.
            byte[] value = new byte[length];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create()) {
                random.GetBytes(value);
            }
            return value;
        }

        /// <summary>Generates a Base64-encoded customer key from 24 random bytes.</summary>
        public static string GenerateCustomerKey() {
            // 24 random bytes encode to exactly 32 Base64 characters with no padding, which falls
            // inside the 16 to 128 range ValidatePassword requires; the raw bytes are cleared once
            // encoded.
            byte[] key = RandomBytes(24); try { return Convert.ToBase64String(key); } finally { Array.Clear(key, 0, key.Length); }
        }

        /// <summary>Throws when a customer password violates the required length.</summary>
        public static void ValidatePassword(string password) {
            // Length is counted in UTF-16 code units, so a character outside the Basic
            // Multilingual Plane counts as two.
            if (password == null || password.Length < 16 || password.Length > 128) {
                throw ManagementKeyException.FromResource("PasswordLength");
            }
        }

        /// <summary>
        /// Derives the 32-byte master key with PBKDF2-HMAC-SHA256 from the password, salt and
        /// iteration count. The same inputs always reproduce the same key, which is how a password
        /// opens an envelope with no stored key.
        /// </summary>
        private static byte[] Derive(string password, byte[] salt, int iterations) {
            ValidatePassword(password); byte[] passwordBytes;
            // A string the strict encoder rejects, such as one with an unpaired surrogate, is
            // reported as InvalidCharacters rather than being encoded with replacement characters.
            try { passwordBytes = Utf8.GetBytes(password); } catch (EncoderFallbackException) { throw ManagementKeyException.FromResource("InvalidCharacters"); }
            try {
                using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(passwordBytes, salt, iterations, HashAlgorithmName.SHA256)) {
                    return derive.GetBytes(32);
                }
            } finally { Array.Clear(passwordBytes, 0, passwordBytes.Length); }
        }

        /// <summary>
        /// Wraps key bytes with DPAPI at LocalMachine scope, tying the blob to this machine rather
        /// than to one account; StudioAuthentication also uses it to wrap its state envelope.
        /// </summary>
        internal static byte[] ProtectLocal(byte[] key) {
            try {
                return ProtectedData.Protect(key, null,
                    DataProtectionScope.LocalMachine);
            } catch (CryptographicException) {
                throw ManagementKeyException.FromResource("ProtectFailed");
            }
        }

        /// <summary>
        /// Unwraps a stored key blob and passes the plaintext to StudioAuthentication.ExtractKey,
        /// which accepts either a bare 32-byte key or a Studio authentication envelope containing
        /// one, so both storage forms yield the same key.
        /// </summary>
        private static byte[] UnprotectLocal(byte[] blob) {
            if (blob == null || blob.Length == 0 || blob.Length > MaximumEnvelope) {
                throw ManagementKeyException.FromResource("NotRegistered");
            }
            try {
                byte[] plain = ProtectedData.Unprotect(blob, null,
                    DataProtectionScope.LocalMachine);
                try {
                    return StudioAuthentication.ExtractKey(plain);
                } finally { Array.Clear(plain, 0, plain.Length); }
            } catch (StudioAuthenticationException) {
            } catch (CryptographicException) {
            }
            // DPAPI failures and envelope decoding failures both end in the same Unreadable error.
            throw ManagementKeyException.FromResource("Unreadable");
        }

        /// <summary>Reads the ClientId using an existing local management key.</summary>
        public static string Read(byte[] value, GardetraWorkerBasicSetting local) {
            // Parse runs before the null check, so a malformed value reports InvalidFormat even
            // when no settings are passed.
            Envelope parsed = Parse(value);
            if (local == null) {
                throw ManagementKeyException.FromResource("FolderMismatch");
            }
            // A system-managed envelope can match only the system key slot. A customer-managed one
            // tries the current customer key first and then the previous one, so IDs written
            // before the last rotation still open.
            foreach (byte[] protectedKey in parsed.Mode == ManagementKeyMode.SystemManaged
                ? new[] { local.ProtectedSystemManagementKey }
                : new[] { local.ProtectedCustomerManagementKey, local.PreviousCustomerManagementKey }) {
                if (protectedKey == null || protectedKey.Length == 0) {
                    continue;
                }
                byte[] key = null;
                try {
                    // An unreadable slot and a failing Decrypt both throw ManagementKeyException,
                    // which the empty catch below swallows so the loop goes on to the next slot.
                    key = UnprotectLocal(protectedKey);
                    // The 16-byte key identifier lets a non-matching slot be skipped without
                    // attempting decryption.
                    if (Equal(KeyId(key), parsed.Id)) {
                        return Decrypt(value, parsed, key);
                    }
                } catch (ManagementKeyException) {
                } finally {
                    if (key != null) {
                        Array.Clear(key, 0, key.Length);
                    }
                }
            }
            // Reached when no slot is filled, readable and matching.
            throw ManagementKeyException.FromResource("MissingOrIncorrect");
        }

        /// <summary>Reads a customer-managed ID and authenticates before changing local state.</summary>
        public static string ReadWithCustomerKey(byte[] value, string password) {
            // Uses only the password and the envelope's own salt and iteration count; no local
            // settings are read or written.
            Envelope parsed = Parse(value);
            if (parsed.Mode != ManagementKeyMode.CustomerManaged) {
                throw ManagementKeyException.FromResource("NotCustomerManaged");
            }
            byte[] key = Derive(password, parsed.Salt, parsed.Iterations);
            try { return Decrypt(value, parsed, key); } finally { Array.Clear(key, 0, key.Length); }
        }

        /// <summary>Registers a customer key provided by the administrator.</summary>
        public static string RegisterCustomerKey(byte[] value, string password, GardetraWorkerBasicSetting local) {
            Envelope parsed = Parse(value);
            if (parsed.Mode != ManagementKeyMode.CustomerManaged) {
                throw ManagementKeyException.FromResource("NotCustomerManaged");
            }
            byte[] key = Derive(password, parsed.Salt, parsed.Iterations);
            try {
                // Decrypt runs before the settings are touched, so a wrong password throws and
                // leaves both customer key slots as they were.
                string clientId = Decrypt(value, parsed, key);
                byte[] protectedKey = ProtectLocal(key);
                // Rotation: the old current key moves to the previous slot so Read can still open
                // envelopes made with it, and whatever the previous slot held is dropped.
                local.PreviousCustomerManagementKey = local.ProtectedCustomerManagementKey;
                local.ProtectedCustomerManagementKey = protectedKey;
                return clientId;
            } finally { Array.Clear(key, 0, key.Length); }
        }

        /// <summary>
        /// Creates and wraps a random 32-byte system key only when the slot is empty; an existing
        /// blob, even an unreadable one, is left as is.
        /// </summary>
        internal static void EnsureSystemManagementKey(GardetraWorkerBasicSetting local) {
            if (local.ProtectedSystemManagementKey != null && local.ProtectedSystemManagementKey.Length != 0) {
                return;
            }
            byte[] key = RandomBytes(32);
            try { local.ProtectedSystemManagementKey = ProtectLocal(key); } finally { Array.Clear(key, 0, key.Length); }
        }

        /// <summary>Creates an envelope and stores the necessary management key.</summary>
        public static byte[] Create(string clientId, ManagementKeyMode mode, GardetraWorkerBasicSetting local,
            string newPassword = null, bool newConfiguration = false) {
            if (string.IsNullOrEmpty(clientId)) {
                throw ManagementKeyException.FromResource("ClientIdRecoveryFailed");
            }
            // Only customer-managed envelopes carry a salt, 16 fresh random bytes per call, so the
            // same password yields a different key for each new envelope; system-managed ones use
            // an empty salt, which Parse requires.
            byte[] salt = mode == ManagementKeyMode.CustomerManaged ? RandomBytes(16) : new byte[0];
            byte[] key = null;
            try {
                if (mode == ManagementKeyMode.CustomerManaged) {
                    // New envelopes always use PasswordIterations, while Parse also accepts larger
                    // counts up to 2,000,000.
                    key = Derive(newPassword, salt, PasswordIterations);
                } else if (mode == ManagementKeyMode.SystemManaged) {
                    // An existing system key is reused so envelopes already encrypted under it
                    // stay readable; a new random key is made only when the slot is empty.
                    if (local.ProtectedSystemManagementKey == null || local.ProtectedSystemManagementKey.Length == 0) {
                        key = RandomBytes(32);
                    } else {
                        // An unreadable stored key is replaced by a new random one only when
                        // newConfiguration is true; otherwise the ManagementKeyException
                        // propagates and the settings are left unchanged.
                        try { key = UnprotectLocal(local.ProtectedSystemManagementKey); }
                        catch (ManagementKeyException) when (newConfiguration) { key = RandomBytes(32); }
                    }
                } else {
                    throw ManagementKeyException.FromResource("UnknownMode");
                }

                byte[] result = Encrypt(clientId, mode, key, salt);
                // For the system key, ProtectSystemKey keeps any Studio authentication state
                // wrapped around the previous key and swaps only the key inside it; the customer
                // key is wrapped bare.
                byte[] protectedKey = mode == ManagementKeyMode.SystemManaged
                    ? StudioAuthentication.ProtectSystemKey(key, local.ProtectedSystemManagementKey)
                    : ProtectLocal(key);
                // The settings change only after encryption and wrapping both succeed, so an
                // exception before this point leaves local untouched.
                if (mode == ManagementKeyMode.SystemManaged) {
                    local.ProtectedSystemManagementKey = protectedKey;
                } else {
                    local.PreviousCustomerManagementKey = local.ProtectedCustomerManagementKey;
                    local.ProtectedCustomerManagementKey = protectedKey;
                }
                return result;
            } catch (CryptographicException) {
                // A CryptographicException raised directly in this block becomes CreateFailed;
                // ManagementKeyException from Derive, UnprotectLocal or ProtectLocal passes
                // through with its own text.
                throw ManagementKeyException.FromResource("CreateFailed");
            } finally { if (key != null) { Array.Clear(key, 0, key.Length); } }
        }

        /// <summary>
        /// Key identifier: the first 16 bytes of the key's SHA-256. Read uses it to pick the stored
        /// key and Decrypt uses it to confirm the key.
        /// </summary>
        private static byte[] KeyId(byte[] key) {
            using (SHA256 sha = SHA256.Create()) {
                byte[] hash = sha.ComputeHash(key);
                byte[] id = new byte[16]; Buffer.BlockCopy(hash, 0, id, 0, id.Length);
                return id;
            }
        }
        /// <summary>
        /// Splits one master key into separate 32-byte encryption and authentication keys by
        /// HMAC-SHA256 over a fixed label per purpose, so AES runs with a 256-bit key and the MAC
        /// key differs from the cipher key.
        /// </summary>
        private static byte[] Subkey(byte[] key, string purpose) {
            using (HMACSHA256 hmac = new HMACSHA256(key)) {
                return hmac.ComputeHash(Encoding.ASCII.GetBytes("GARDETRA ClientId v1 " + purpose));
            }
        }
        /// <summary>
        /// ORs the XOR of every byte pair, so every byte is visited wherever the first difference
        /// lies; differing lengths return false at once.
        /// </summary>
        private static bool Equal(byte[] a, byte[] b) {
            if (a.Length != b.Length) {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < a.Length; i++) diff |= a[i] ^ b[i];
            return diff == 0;
        }

        private static byte[] Encrypt(string clientId, ManagementKeyMode mode, byte[] key, byte[] salt) {
            // Both subkeys are derived on each call, and all three buffers are cleared in the
            // finally block.
            byte[] plain = Utf8.GetBytes(clientId); byte[] ek = Subkey(key, "encryption"); byte[] ak = Subkey(key, "authentication");
            try {
                // 4,096 plaintext bytes pad to at most 4,112 bytes of ciphertext, the ceiling
                // Parse enforces.
                if (plain.Length > 4096) {
                    throw Invalid();
                }
                // A fresh random 16-byte IV for each envelope, stored in the clear after the key
                // identifier.
                byte[] iv = RandomBytes(16), cipher;
                using (Aes aes = Aes.Create()) { aes.Key = ek; aes.IV = iv; aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform transform = aes.CreateEncryptor()) cipher = transform.TransformFinalBlock(plain, 0, plain.Length); }
                using (MemoryStream stream = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    // Layout: header, version byte 1, mode byte, little-endian Int32 iterations,
                    // salt-length byte, salt, 16-byte key id, 16-byte IV, Int32 cipher length,
                    // ciphertext, then a 32-byte HMAC tag. Example: a system-managed 10-byte
                    // ClientId pads to 16 bytes of ciphertext, giving 17+1+1+4+1+0+16+16+4+16 = 76
                    // authenticated bytes and 108 bytes in all.
                    writer.Write(Magic); writer.Write((byte)1); writer.Write((byte)mode);
                    writer.Write(mode == ManagementKeyMode.CustomerManaged ? PasswordIterations : 0);
                    writer.Write((byte)salt.Length); writer.Write(salt); writer.Write(KeyId(key));
                    writer.Write(iv); writer.Write(cipher.Length); writer.Write(cipher); writer.Flush();
                    // Snapshot of everything written so far; the tag over it is appended to the
                    // same stream, and Parse later records this same length as
                    // AuthenticatedLength.
                    byte[] authenticated = stream.ToArray();
                    using (HMACSHA256 hmac = new HMACSHA256(ak)) writer.Write(hmac.ComputeHash(authenticated));
                    return stream.ToArray();
                }
            } finally { Array.Clear(plain, 0, plain.Length); Array.Clear(ek, 0, ek.Length); Array.Clear(ak, 0, ak.Length); }
        }
        private static Envelope Parse(byte[] value) {
            try {
                // Header and size checks come before any field is read.
                if (!IsProtected(value) || value.Length > MaximumEnvelope) {
                    throw Invalid();
                }
                using (MemoryStream stream = new MemoryStream(value, false))
                using (BinaryReader reader = new BinaryReader(stream)) {
                    // Only format version 1 is accepted.
                    reader.ReadBytes(Magic.Length); if (reader.ReadByte() != 1) throw Invalid();
                    Envelope envelope = new Envelope { Mode = (ManagementKeyMode)reader.ReadByte(), Iterations = reader.ReadInt32() };
                    int saltLength = reader.ReadByte();
                    // System-managed requires zero iterations and no salt. Customer-managed
                    // requires a 16-byte salt and 600,000 to 2,000,000 iterations. Any other mode
                    // byte is rejected.
                    if (envelope.Mode == ManagementKeyMode.SystemManaged) {
                        if (envelope.Iterations != 0 || saltLength != 0) throw Invalid();
                    } else if (envelope.Mode == ManagementKeyMode.CustomerManaged) {
                        if (envelope.Iterations < PasswordIterations || envelope.Iterations > 2000000 || saltLength != 16) throw Invalid();
                    } else throw Invalid();
                    // ReadBytes returns fewer bytes at the end of the data instead of throwing,
                    // but a truncated value then fails the next ReadInt32 with
                    // EndOfStreamException, which the IOException handler maps to InvalidFormat.
                    envelope.Salt = reader.ReadBytes(saltLength); envelope.Id = reader.ReadBytes(16); envelope.Iv = reader.ReadBytes(16);
                    int cipherLength = reader.ReadInt32();
                    // The ciphertext must be whole AES blocks between 16 and 4,112 bytes, and
                    // exactly cipherLength + 32 bytes must remain, so the tag is present and no
                    // bytes may trail it.
                    if (cipherLength < 16 || cipherLength > 4112 || cipherLength % 16 != 0 ||
                        stream.Length - stream.Position != cipherLength + 32) throw Invalid();
                    envelope.Cipher = reader.ReadBytes(cipherLength); envelope.AuthenticatedLength = (int)stream.Position;
                    envelope.Tag = reader.ReadBytes(32); return envelope;
                }
            } catch (IOException) { throw Invalid(); }
        }
        /// <summary>
        /// Checks the HMAC tag over the first AuthenticatedLength bytes and the key identifier
        /// before decrypting. A wrong key or altered envelope is therefore reported as
        /// IncorrectOrDamaged without the padding being examined.
        /// </summary>
        private static string Decrypt(byte[] value, Envelope e, byte[] key) {
            byte[] ek = Subkey(key, "encryption"), ak = Subkey(key, "authentication"), plain = null;
            try {
                bool authenticated;
                using (HMACSHA256 hmac = new HMACSHA256(ak)) authenticated = Equal(hmac.ComputeHash(value, 0, e.AuthenticatedLength), e.Tag);
                if (!authenticated || !Equal(KeyId(key), e.Id)) throw ManagementKeyException.FromResource("IncorrectOrDamaged");
                using (Aes aes = Aes.Create()) { aes.Key = ek; aes.IV = e.Iv; aes.Mode = CipherMode.CBC; aes.Padding = PaddingMode.PKCS7;
                    using (ICryptoTransform transform = aes.CreateDecryptor()) plain = transform.TransformFinalBlock(e.Cipher, 0, e.Cipher.Length); }
                // Strict UTF-8 decoding throws on invalid bytes; that and a padding failure from
                // the decryptor both become InvalidFormat.
                string clientId = Utf8.GetString(plain);
                // An empty ClientId is rejected, matching Create's refusal to encrypt one.
                if (string.IsNullOrEmpty(clientId)) throw Invalid();
                return clientId;
            } catch (CryptographicException) { throw Invalid(); } catch (DecoderFallbackException) { throw Invalid(); }
            finally { Array.Clear(ek, 0, ek.Length); Array.Clear(ak, 0, ak.Length); if (plain != null) Array.Clear(plain, 0, plain.Length); }
        }
        private static ManagementKeyException Invalid() { return ManagementKeyException.FromResource("InvalidFormat"); }
    }
}
