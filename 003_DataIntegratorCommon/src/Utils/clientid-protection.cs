/*
 * Protects a client id inside an authenticated binary envelope, keyed either by a random system
 * key or by a customer password. Create encrypts the id and stores the key, DPAPI-protected for
 * the local machine, in the worker settings object. Read later finds the stored key whose id
 * matches the envelope and decrypts, while ReadWithCustomerKey and RegisterCustomerKey work
 * directly from a password. Each reading path checks the structure with Parse, and Decrypt
 * verifies the HMAC before decrypting. These methods change the settings object only in memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DataIntegratorCommon.Properties;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    public sealed class ManagementKeyException : Exception
    {
        public ManagementKeyException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Looks up the resource named ManagementKey plus name, and falls back to the generic
        /// settings-unavailable message when that entry is missing.
        /// </summary>
        public static ManagementKeyException FromResource(string name)
        {
            var manager = Resources.ResourceManager;
            return new ManagementKeyException(
                manager.GetString("ManagementKey" + name)
                ?? manager.GetString("ManagementKeySettingsUnavailable"));
        }
    }

    public static class ClientIdProtection
    {
        /// <summary>
        /// 17-byte ASCII marker that starts every envelope; IsProtected tests for it.
        /// </summary>
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("GARDETRA-CLIENTID");
        /// <summary>
        /// Strict UTF-8 that throws on invalid bytes or unpaired surrogates instead of substituting
        /// characters.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        /// <summary>
        /// Upper bound for both an envelope and a DPAPI blob. The largest valid envelope is
        /// 17+1+1+4+1+16 salt+16 id+16 IV+4 length+4112 cipher+32 tag = 4220 bytes, well under it.
        /// </summary>
        private const int MaximumEnvelope = 8192;
        /// <summary>
        /// Iteration count written into new customer envelopes, and the lowest count Parse accepts.
        /// </summary>
        public const int PasswordIterations = 600000;

        /// <summary>
        /// Parsed fields of one envelope; AuthenticatedLength is the number of leading bytes the
        /// tag covers.
        /// </summary>
        private sealed class Envelope
        {
            internal ManagementKeyMode Mode;
            internal int Iterations;
            internal byte[] Salt;
            internal byte[] Id;
            internal byte[] Iv;
            internal byte[] Cipher;
            internal byte[] Tag;
            internal int AuthenticatedLength;
        }

        /// <summary>
        /// Checks only the leading marker; Parse checks the rest of the structure.
        /// </summary>
        public static bool IsProtected(byte[] value)
        {
            if (value == null || value.Length < Magic.Length)
                return false;

            for (int i = 0; i < Magic.Length; i++)
            {
                if (value[i] != Magic[i])
                    return false;
            }

            return true;
        }

        public static ManagementKeyMode GetMode(byte[] value) => Parse(value).Mode;
        /// <summary>
        /// The key id is the truncated SHA-256 of the key, shown in Base64.
        /// </summary>
        public static string GetKeyId(byte[] value) => Convert.ToBase64String(Parse(value).Id);

        public static byte[] RandomBytes(int length)
        {
            var bytes = new byte[length];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }

            return bytes;
        }

        /// <summary>
        /// 24 random bytes give exactly 32 Base64 characters with no padding, which fits the
        /// 16-to-128 range of ValidatePassword.
        /// </summary>
        public static string GenerateCustomerKey()
        {
            var bytes = RandomBytes(24);
            try
            {
                return Convert.ToBase64String(bytes);
            }
            finally
            {
                Array.Clear(bytes, 0, bytes.Length);
            }
        }

        public static void ValidatePassword(string password)
        {
            // Length counts UTF-16 characters, not bytes.
            if (password == null || password.Length < 16 || password.Length > 128)
                throw ManagementKeyException.FromResource("PasswordLength");
        }

        /// <summary>
        /// PBKDF2 with HMAC-SHA256 yields a 32-byte key. The salt and iteration count come from the
        /// envelope when reading and from Create when writing, so a password gives the same key
        /// only with the same salt and count.
        /// </summary>
        private static byte[] Derive(string password, byte[] salt, int iterations)
        {
            ValidatePassword(password);

            byte[] passwordBytes;
            try
            {
                // The strict encoder rejects unpaired surrogates with a specific error instead of
                // hashing replacement characters.
                passwordBytes = Utf8.GetBytes(password);
            }
            catch (EncoderFallbackException)
            {
                throw ManagementKeyException.FromResource("InvalidCharacters");
            }

            try
            {
                using (var derive = new Rfc2898DeriveBytes(passwordBytes, salt, iterations, HashAlgorithmName.SHA256))
                {
                    return derive.GetBytes(32);
                }
            }
            finally
            {
                Array.Clear(passwordBytes, 0, passwordBytes.Length);
            }
        }

        internal static byte[] ProtectLocal(byte[] key)
        {
            try
            {
                // LocalMachine scope lets any account on this machine unprotect the blob, but the
                // blob cannot be unprotected on another machine.
                return ProtectedData.Protect(key, null, DataProtectionScope.LocalMachine);
            }
            catch (CryptographicException)
            {
                throw ManagementKeyException.FromResource("ProtectFailed");
            }
        }

        private static byte[] UnprotectLocal(byte[] blob)
        {
            // An absent, empty or oversized blob is reported as no key registered.
            if (blob == null || blob.Length == 0 || blob.Length > MaximumEnvelope)
                throw ManagementKeyException.FromResource("NotRegistered");

            try
            {
                var key = ProtectedData.Unprotect(blob, null, DataProtectionScope.LocalMachine);
                // The system key may sit inside Studio's authentication envelope, which
                // ExtractKey opens. Any stored key that is not 32 bytes counts as unreadable,
                // as does a failed unprotect.
                try
                {
                    var extracted = StudioAuthentication.ExtractKey(key);
                    if (extracted.Length == 32)
                        return extracted;
                }
                finally
                {
                    // The unprotected bytes are cleared whether or not extraction succeeds.
                    Array.Clear(key, 0, key.Length);
                }
            }
            catch (StudioAuthenticationException)
            {
            }
            catch (CryptographicException)
            {
            }

            throw ManagementKeyException.FromResource("Unreadable");
        }

        /// <summary>
        /// Decrypts with a key already stored in local, chosen by mode: the system key, or the
        /// current customer key followed by the previous one, so envelopes made before the last
        /// customer key change still open.
        /// </summary>
        public static string Read(byte[] value, GardetraWorkerBasicSetting local)
        {
            var envelope = Parse(value);
            // The envelope is parsed before local is checked, so malformed input reports a format
            // error even when no settings are given.
            if (local == null)
                throw ManagementKeyException.FromResource("FolderMismatch");

            var candidates = envelope.Mode == ManagementKeyMode.SystemManaged
                ? new[] { local.ProtectedSystemManagementKey }
                : new[] { local.ProtectedCustomerManagementKey, local.PreviousCustomerManagementKey };

            foreach (var candidate in candidates)
            {
                if (candidate == null || candidate.Length == 0)
                    continue;

                byte[] key = null;
                try
                {
                    key = UnprotectLocal(candidate);
                    // Keys whose id differs from the envelope's are skipped without decrypting. A
                    // ManagementKeyException from unprotecting or from Decrypt also moves on to
                    // the next candidate; only when none work does the method throw.
                    if (Equal(KeyId(key), envelope.Id))
                        return Decrypt(value, envelope, key);
                }
                catch (ManagementKeyException)
                {
                    continue;
                }
                finally
                {
                    if (key != null)
                        Array.Clear(key, 0, key.Length);
                }
            }

            throw ManagementKeyException.FromResource("MissingOrIncorrect");
        }

        public static string ReadWithCustomerKey(byte[] value, string password)
        {
            var envelope = Parse(value);
            if (envelope.Mode != ManagementKeyMode.CustomerManaged)
                throw ManagementKeyException.FromResource("NotCustomerManaged");

            // The envelope's own salt and iteration count are used, so an envelope written with
            // any count that Parse allows still derives the right key.
            var key = Derive(password, envelope.Salt, envelope.Iterations);
            try
            {
                return Decrypt(value, envelope, key);
            }
            finally
            {
                Array.Clear(key, 0, key.Length);
            }
        }

        /// <summary>
        /// Decrypting first checks the password before anything is stored. The derived key is then
        /// DPAPI-protected and becomes the current customer key, the old current key becomes
        /// previous, and any older key is dropped. Nothing is written to disk here.
        /// </summary>
        public static string RegisterCustomerKey(byte[] value, string password, GardetraWorkerBasicSetting local)
        {
            var envelope = Parse(value);
            if (envelope.Mode != ManagementKeyMode.CustomerManaged)
                throw ManagementKeyException.FromResource("NotCustomerManaged");

            var key = Derive(password, envelope.Salt, envelope.Iterations);
            try
            {
                var clientId = Decrypt(value, envelope, key);
                var protectedKey = ProtectLocal(key);
                local.PreviousCustomerManagementKey = local.ProtectedCustomerManagementKey;
                local.ProtectedCustomerManagementKey = protectedKey;
                return clientId;
            }
            finally
            {
                Array.Clear(key, 0, key.Length);
            }
        }

        /// <summary>
        /// Does nothing when a system key blob already exists, so repeated calls keep one key.
        /// </summary>
        internal static void EnsureSystemManagementKey(GardetraWorkerBasicSetting local)
        {
            if (local.ProtectedSystemManagementKey != null && local.ProtectedSystemManagementKey.Length > 0)
                return;

            var key = RandomBytes(32);
            try
            {
                local.ProtectedSystemManagementKey = ProtectLocal(key);
            }
            finally
            {
                Array.Clear(key, 0, key.Length);
            }
        }

        /// <summary>
        /// Encrypts clientId under a new or existing key for the given mode and stores that key in
        /// local. A customer key comes from newPassword with a fresh 16-byte salt. A system key is
        /// reused when local already holds a readable one, so earlier system envelopes stay
        /// readable.
        /// </summary>
        public static byte[] Create(string clientId, ManagementKeyMode mode, GardetraWorkerBasicSetting local,
                                    string newPassword = null, bool newConfiguration = false)
        {
            if (string.IsNullOrEmpty(clientId))
                throw ManagementKeyException.FromResource("ClientIdRecoveryFailed");

            var salt = mode == ManagementKeyMode.CustomerManaged ? RandomBytes(16) : new byte[0];
            byte[] key = null;
            try
            {
                if (mode == ManagementKeyMode.CustomerManaged)
                {
                    key = Derive(newPassword, salt, PasswordIterations);
                }
                else if (mode == ManagementKeyMode.SystemManaged)
                {
                    if (local.ProtectedSystemManagementKey == null || local.ProtectedSystemManagementKey.Length == 0)
                    {
                        key = RandomBytes(32);
                    }
                    else
                    {
                        try
                        {
                            // An unreadable stored key is replaced by a new random key only when
                            // newConfiguration is set; otherwise the error propagates and local is
                            // left unchanged.
                            key = UnprotectLocal(local.ProtectedSystemManagementKey);
                        }
                        catch (ManagementKeyException) when (newConfiguration)
                        {
                            key = RandomBytes(32);
                        }
                    }
                }
                else
                {
                    throw ManagementKeyException.FromResource("UnknownMode");
                }

                var envelope = Encrypt(clientId, mode, key, salt);
                // A system key keeps Studio's authentication envelope around it when there is one.
                var protectedKey = mode == ManagementKeyMode.SystemManaged
                    ? StudioAuthentication.ProtectSystemKey(key, local.ProtectedSystemManagementKey)
                    : ProtectLocal(key);
                if (mode == ManagementKeyMode.SystemManaged)
                {
                    local.ProtectedSystemManagementKey = protectedKey;
                }
                else
                {
                    // Customer mode rotates keys the same way as RegisterCustomerKey: the current
                    // key becomes previous, so Read can still open envelopes made under it.
                    local.PreviousCustomerManagementKey = local.ProtectedCustomerManagementKey;
                    local.ProtectedCustomerManagementKey = protectedKey;
                }

                return envelope;
            }
            catch (CryptographicException)
            {
                // Remaining CryptographicExceptions, such as those from AES or the system-key
                // wrapping, are reported as a creation failure; the finally block clears the key
                // in every case.
                throw ManagementKeyException.FromResource("CreateFailed");
            }
            finally
            {
                if (key != null)
                    Array.Clear(key, 0, key.Length);
            }
        }

        /// <summary>
        /// Identifies a key without revealing it; Read compares this id with the envelope's id to
        /// pick a stored key.
        /// </summary>
        private static byte[] KeyId(byte[] key)
        {
            using (var digest = SHA256.Create())
            {
                var hash = digest.ComputeHash(key);
                var id = new byte[16];
                Buffer.BlockCopy(hash, 0, id, 0, id.Length);
                return id;
            }
        }

        /// <summary>
        /// Splits one key into separate 32-byte keys by computing HMAC-SHA256 over a purpose label,
        /// so the AES-256 key and the HMAC key differ.
        /// </summary>
        private static byte[] Subkey(byte[] key, string purpose)
        {
            using (var mac = new HMACSHA256(key))
            {
                return mac.ComputeHash(Encoding.ASCII.GetBytes("GARDETRA ClientId v1 " + purpose));
            }
        }

        /// <summary>
        /// Lengths that differ return at once. For equal lengths, every byte pair is XORed into
        /// difference with no early exit, so the timing does not reveal where the arrays first
        /// differ.
        /// </summary>
        private static bool Equal(byte[] a, byte[] b)
        {
            if (a.Length != b.Length)
                return false;

            int difference = 0;
            for (int i = 0; i < a.Length; i++)
                difference |= a[i] ^ b[i];
            return difference == 0;
        }

        private static byte[] Encrypt(string clientId, ManagementKeyMode mode, byte[] key, byte[] salt)
        {
            var plain = Utf8.GetBytes(clientId);
            var encryptionKey = Subkey(key, "encryption");
            var authenticationKey = Subkey(key, "authentication");

            try
            {
                // The 4096-byte limit matches Parse, which accepts at most 4096 + 16 bytes of
                // ciphertext. Example: a 36-byte id pads to 48 bytes of ciphertext.
                if (plain.Length > 4096)
                    throw Invalid();

                var iv = RandomBytes(16);
                byte[] cipher;
                using (var aes = Aes.Create())
                {
                    aes.Key = encryptionKey;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (var encryptor = aes.CreateEncryptor())
                    {
                        cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    }
                }

                byte[] authenticated;
                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    // Written in this order: marker, version 1, mode byte, iterations as a
                    // little-endian int32 (0 for system mode), salt length byte and salt, 16-byte
                    // key id, 16-byte IV, cipher length as an int32, and the cipher. Parse reads
                    // exactly this layout.
                    writer.Write(Magic);
                    writer.Write((byte)1);
                    writer.Write((byte)mode);
                    writer.Write(mode == ManagementKeyMode.CustomerManaged ? PasswordIterations : 0);
                    writer.Write((byte)salt.Length);
                    writer.Write(salt);
                    writer.Write(KeyId(key));
                    writer.Write(iv);
                    writer.Write(cipher.Length);
                    writer.Write(cipher);
                    writer.Flush();

                    // The tag is computed over everything written so far and then appended to the
                    // same stream, so it covers every byte before it.
                    authenticated = stream.ToArray();
                    using (var hmac = new HMACSHA256(authenticationKey))
                    {
                        writer.Write(hmac.ComputeHash(authenticated));
                    }

                    return stream.ToArray();
                }
            }
            finally
            {
                Array.Clear(plain, 0, plain.Length);
                Array.Clear(encryptionKey, 0, encryptionKey.Length);
                Array.Clear(authenticationKey, 0, authenticationKey.Length);
            }
        }

        /// <summary>
        /// Checks structure only: no key is needed and the tag is not verified here.
        /// </summary>
        private static Envelope Parse(byte[] value)
        {
            try
            {
                if (!IsProtected(value) || value.Length > MaximumEnvelope)
                    throw Invalid();

                using (var stream = new MemoryStream(value, false))
                using (var reader = new BinaryReader(stream))
                {
                    reader.ReadBytes(Magic.Length);
                    if (reader.ReadByte() != 1)
                        throw Invalid();

                    var result = new Envelope
                    {
                        Mode = (ManagementKeyMode)reader.ReadByte(),
                        Iterations = reader.ReadInt32()
                    };
                    var saltLength = reader.ReadByte();
                    // System envelopes carry no salt and zero iterations. Customer envelopes need
                    // a 16-byte salt and between 600,000 and 2,000,000 iterations. Any other mode
                    // byte is rejected.
                    if (result.Mode == ManagementKeyMode.SystemManaged)
                    {
                        if (result.Iterations != 0 || saltLength != 0)
                            throw Invalid();
                    }
                    else if (result.Mode == ManagementKeyMode.CustomerManaged)
                    {
                        if (result.Iterations < PasswordIterations || result.Iterations > 2000000 || saltLength != 16)
                            throw Invalid();
                    }
                    else
                    {
                        throw Invalid();
                    }

                    result.Salt = reader.ReadBytes(saltLength);
                    result.Id = reader.ReadBytes(16);
                    result.Iv = reader.ReadBytes(16);
                    var cipherLength = reader.ReadInt32();
                    // The ciphertext must be whole blocks between 16 and 4112 bytes, and exactly
                    // the cipher plus a 32-byte tag must remain, so truncated or extended
                    // envelopes fail. Example: a 48-byte cipher needs 80 bytes left.
                    if (cipherLength < 16 || cipherLength > 4096 + 16 || cipherLength % 16 != 0 ||
                        stream.Length - stream.Position != cipherLength + 32)
                        throw Invalid();

                    result.Cipher = reader.ReadBytes(cipherLength);
                    // The tag covers the bytes from the start up to the end of the cipher.
                    result.AuthenticatedLength = (int)stream.Position;
                    result.Tag = reader.ReadBytes(32);
                    return result;
                }
            }
            catch (IOException)
            {
                // Reading past the end throws EndOfStreamException, an IOException, which becomes
                // the same format error.
                throw Invalid();
            }
        }

        private static string Decrypt(byte[] value, Envelope e, byte[] key)
        {
            var encryptionKey = Subkey(key, "encryption");
            var authenticationKey = Subkey(key, "authentication");
            byte[] plain = null;
            try
            {
                bool authentic;
                using (var hmac = new HMACSHA256(authenticationKey))
                {
                    // The tag is checked over the received bytes before any decryption, and a
                    // wrong key or an altered envelope gives the same error.
                    authentic = Equal(hmac.ComputeHash(value, 0, e.AuthenticatedLength), e.Tag);
                }

                if (!authentic || !Equal(KeyId(key), e.Id))
                    throw ManagementKeyException.FromResource("IncorrectOrDamaged");

                using (var aes = Aes.Create())
                {
                    aes.Key = encryptionKey;
                    aes.IV = e.Iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    using (var decryptor = aes.CreateDecryptor())
                    {
                        plain = decryptor.TransformFinalBlock(e.Cipher, 0, e.Cipher.Length);
                    }
                }

                var clientId = Utf8.GetString(plain);
                // An empty plaintext is rejected, in line with Create refusing empty ids.
                if (string.IsNullOrEmpty(clientId))
                    throw Invalid();
                return clientId;
            }
            catch (CryptographicException)
            {
                // Padding and decoding failures become the format error; the
                // ManagementKeyException thrown above is not caught here and passes through
                // unchanged.
                throw Invalid();
            }
            catch (DecoderFallbackException)
            {
                throw Invalid();
            }
            finally
            {
                Array.Clear(encryptionKey, 0, encryptionKey.Length);
                Array.Clear(authenticationKey, 0, authenticationKey.Length);
                if (plain != null)
                    Array.Clear(plain, 0, plain.Length);
            }
        }

        private static ManagementKeyException Invalid()
        {
            return ManagementKeyException.FromResource("InvalidFormat");
        }
    }
}
