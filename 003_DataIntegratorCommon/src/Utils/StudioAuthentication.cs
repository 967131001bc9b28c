/*
 * Runs the optional Studio startup password gate and keeps its state bound to the system
 * management key. The DPAPI blob in the basic settings file holds either a bare 32-byte key or a
 * versioned envelope with that key, an enabled flag, a SHA-256 of the verifier configuration file
 * beside it, a failure count and a lock time; Load accepts the pair only when these agree.
 * Operations that read or change this state take a machine-wide named mutex for the path and run
 * RecoverCore first, which completes or undoes an interrupted CommitPair from its transaction
 * directory. Authentication rewrites only the basic file, while SaveConfiguration changes both
 * files through CommitPair.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    public static class StudioAuthentication
    {
        /// <summary>
        /// Minimum PBKDF2 iteration count ValidateConfiguration accepts, equal to the configuration
        /// class's default.
        /// </summary>
        const int Iterations = 600000;
        static readonly byte[] Magic = Encoding.ASCII.GetBytes("GARDETRA-STUDIO-AUTH");
        static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        public const string ConfigurationFileName = "StudioAuthentication.config";
        /// <summary>
        /// Optional callback that Point invokes with a stage name during CommitPair and
        /// RecoverCore; while it is null nothing happens.
        /// </summary>
        internal static Action<string> Fault;

        /// <summary>
        /// Holds the named mutex for one settings path from construction until Dispose.
        /// </summary>
        sealed class FileLock : IDisposable
        {
            readonly Mutex mutex;
            internal FileLock(string path)
            {
                // The name is the hex SHA-256 of the upper-cased full path, so relative paths or
                // different letter case that resolve to the same file share one mutex.
                var name = BitConverter.ToString(Hash(Utf8.GetBytes(Path.GetFullPath(path).ToUpperInvariant()))).Replace("-", "");
                // Under Mono the mutex gets no Windows security: security is null and the ?. calls
                // below are skipped with their arguments.
                var security = AtomicSettingsFile.OnMono ? null : new MutexSecurity();
                // Authenticated users may wait on and release the mutex, and the current account
                // gets full control.
                security?.AddAccessRule(new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), MutexRights.Synchronize | MutexRights.Modify, AccessControlType.Allow));
                security?.AddAccessRule(new MutexAccessRule(WindowsIdentity.GetCurrent().User, MutexRights.FullControl, AccessControlType.Allow));
                bool created;
                var global = @"Global\GARDETRA.StudioAuthentication." + name;
                // If creation throws UnauthorizedAccessException, as when a mutex of this name
                // exists under an ACL that refuses this call, the existing one is opened with only
                // the rights needed to wait and release.
                try { mutex = new Mutex(false, global, out created, security); }
                catch (UnauthorizedAccessException) { mutex = Mutex.OpenExisting(global, MutexRights.Synchronize | MutexRights.Modify); }
                // Waits up to 20 seconds, and on timeout closes the handle and throws IOException
                // with the Busy text. An AbandonedMutexException means the previous owner ended
                // without releasing; the wait still acquired the mutex, so the catch simply
                // continues.
                try { if (!mutex.WaitOne(TimeSpan.FromSeconds(20))) { mutex.Dispose(); throw new IOException(StudioAuthenticationText.Get("Busy")); } }
                catch (AbandonedMutexException) { }
            }
            public void Dispose() { mutex.ReleaseMutex(); mutex.Dispose(); }
        }
        /// <summary>
        /// The configuration file lives in the same directory as the basic settings file.
        /// </summary>
        public static string ConfigurationPath(string basicPath) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(basicPath)), ConfigurationFileName);
        /// <summary>
        /// Transaction directory placed beside the basic file and named after it.
        /// </summary>
        static string TransactionPath(string basicPath) => Path.GetFullPath(basicPath) + ".studio-auth-transaction";
        /// <summary>
        /// Every failure reported to callers carries the same exception type and generic text.
        /// </summary>
        static StudioAuthenticationException Invalid() => new StudioAuthenticationException();

        static byte[] Hash(byte[] value) { using (var sha = SHA256.Create()) return sha.ComputeHash(value); }
        /// <summary>
        /// Two nulls are equal and one null is not; a length difference is folded into diff, and
        /// only the common prefix is compared byte by byte.
        /// </summary>
        internal static bool Equal(byte[] left, byte[] right)
        {
            if (left == null || right == null) return left == right;
            int diff = left.Length ^ right.Length;
            for (int i = 0; i < Math.Min(left.Length, right.Length); i++) diff |= left[i] ^ right[i];
            return diff == 0;
        }

        /// <summary>
        /// Returns null for a 32-byte plaintext, the bare key stored before startup authentication
        /// is initialized. Otherwise the layout is header, version 1, 32-byte key, enabled byte,
        /// 32-byte configuration hash, Int32 failures and Int64 lock ticks: 20+1+32+1+32+4+8 = 98
        /// bytes.
        /// </summary>
        internal static StudioAuthenticationEnvelope DecodePlain(byte[] plain)
        {
            if (plain.Length == 32) return null;
            // Reading past the end throws EndOfStreamException, an IOException, which becomes
            // StudioAuthenticationException like other format errors.
            try
            {
                using (var stream = new MemoryStream(plain, false))
                using (var reader = new BinaryReader(stream, Utf8))
                {
                    if (!Equal(reader.ReadBytes(Magic.Length), Magic) || reader.ReadByte() != 1) throw Invalid();
                    var value = new StudioAuthenticationEnvelope();
                    // On any failure after this point the partly read key is cleared before the
                    // exception is rethrown.
                    try
                    {
                        value.Key = reader.ReadBytes(32);
                        var enabled = reader.ReadByte();
                        value.Enabled = enabled == 1;
                        value.ConfigurationHash = reader.ReadBytes(32);
                        value.Failures = reader.ReadInt32();
                        value.LockedUntilTicks = reader.ReadInt64();
                        // A short read leaves a field under 32 bytes, and trailing data leaves the
                        // position before the end; both fail here. A disabled state must carry no
                        // failures and no lock, and the lock must be a valid DateTime tick count.
                        if (value.Key.Length != 32 || value.ConfigurationHash.Length != 32 || enabled > 1 || value.Failures < 0
                            || value.LockedUntilTicks < 0 || value.LockedUntilTicks > DateTime.MaxValue.Ticks || stream.Position != stream.Length
                            || (!value.Enabled && (value.Failures != 0 || value.LockedUntilTicks != 0))) throw Invalid();
                        return value;
                    }
                    catch { value.Dispose(); throw; }
                }
            }
            catch (StudioAuthenticationException) { throw; }
            catch (Exception exception) when (exception is IOException || exception is ArgumentException) { throw Invalid(); }
        }
        /// <summary>
        /// Inverse of DecodePlain; the caller owns the returned plaintext, and Protect clears it
        /// after wrapping.
        /// </summary>
        internal static byte[] EncodePlain(StudioAuthenticationEnvelope state)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Utf8, true))
            {
                writer.Write(Magic); writer.Write((byte)1); writer.Write(state.Key);
                writer.Write((byte)(state.Enabled ? 1 : 0)); writer.Write(state.ConfigurationHash);
                writer.Write(state.Failures); writer.Write(state.LockedUntilTicks);
                return stream.ToArray();
            }
        }
        internal static byte[] Unprotect(byte[] blob)
        {
            // An 8,192-byte cap is applied before DPAPI is called.
            if (blob == null || blob.Length == 0 || blob.Length > 8192) throw Invalid();
            try { return ProtectedData.Unprotect(blob, null, DataProtectionScope.LocalMachine); }
            catch (CryptographicException) { throw Invalid(); }
        }
        internal static byte[] Protect(StudioAuthenticationEnvelope state)
        {
            byte[] plain = EncodePlain(state);
            try { return ClientIdProtection.ProtectLocal(plain); }
            finally { Array.Clear(plain, 0, plain.Length); }
        }
        /// <summary>
        /// Returns a copy either way, so the caller can clear it independently of the state, whose
        /// own key is cleared on dispose.
        /// </summary>
        internal static byte[] ExtractKey(byte[] plain)
        {
            if (plain.Length == 32) return (byte[])plain.Clone();
            using (var state = DecodePlain(plain)) return (byte[])state.Key.Clone();
        }
        /// <summary>
        /// Wraps a new system key while preserving authentication state. With no previous blob, or
        /// a bare previous key, the new key is wrapped bare. With a previous envelope only its Key
        /// is replaced, so the enabled flag, configuration hash, failures and lock survive and Load
        /// still matches the configuration file.
        /// </summary>
        internal static byte[] ProtectSystemKey(byte[] key, byte[] previous)
        {
            if (previous == null || previous.Length == 0) return ClientIdProtection.ProtectLocal(key);
            byte[] plain = Unprotect(previous);
            try
            {
                using (var state = DecodePlain(plain))
                {
                    if (state == null) return ClientIdProtection.ProtectLocal(key);
                    Array.Clear(state.Key, 0, state.Key.Length); state.Key = (byte[])key.Clone();
                    return Protect(state);
                }
            }
            finally { Array.Clear(plain, 0, plain.Length); }
        }
        /// <summary>
        /// Byte-equal blobs match at once; otherwise both are unwrapped and their keys compared,
        /// since two DPAPI blobs of the same key need not be byte-equal. Any unreadable or
        /// malformed blob gives false.
        /// </summary>
        internal static bool SameSystemKey(byte[] left, byte[] right)
        {
            if (Equal(left, right)) return true;
            if (left == null || right == null) return false;
            byte[] leftPlain = null, rightPlain = null, leftKey = null, rightKey = null;
            try
            {
                leftPlain = Unprotect(left); rightPlain = Unprotect(right);
                leftKey = ExtractKey(leftPlain); rightKey = ExtractKey(rightPlain);
                return Equal(leftKey, rightKey);
            }
            catch (StudioAuthenticationException) { return false; }
            finally
            {
                foreach (var value in new[] { leftKey, rightKey, leftPlain, rightPlain })
                    if (value != null) Array.Clear(value, 0, value.Length);
            }
        }

        /// <summary>
        /// A thread that already owns the mutex can acquire it again, so nested calls such as
        /// Initialize into IsInitialized do not block; each Dispose releases one level.
        /// </summary>
        internal static IDisposable Lock(string path) { return new FileLock(path); }

        /// <summary>
        /// Strict XML reading: input over 1 MiB, a DTD, an unknown element or attribute, or a
        /// serializer error all end as StudioAuthenticationException.
        /// </summary>
        static T Read<T>(byte[] data)
        {
            try
            {
                if (data.Length > 1024 * 1024) throw Invalid();
                var serializer = new XmlSerializer(typeof(T));
                var unexpected = new XmlDeserializationEvents { OnUnknownElement = (s, e) => { throw Invalid(); }, OnUnknownAttribute = (s, e) => { throw Invalid(); } };
                using (var stream = new MemoryStream(data, false)) using (var reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, MaxCharactersInDocument = 1024 * 1024 }))
                    return (T)serializer.Deserialize(reader, unexpected);
            }
            catch (Exception exception) when (exception is InvalidOperationException || exception is XmlException || exception is ArgumentException) { throw Invalid(); }
        }
        static GardetraWorkerBasicSetting ReadBasic(string path)
        {
            // A missing basic file is treated like a damaged one.
            if (!File.Exists(path)) throw Invalid();
            try { return AtomicSettingsFile.Read<GardetraWorkerBasicSetting>(path); }
            catch (Exception exception) when (exception is InvalidOperationException || exception is XmlException) { throw Invalid(); }
        }
        /// <summary>
        /// Accepts only version 1, the PBKDF2-HMAC-SHA256 label and 600,000 to 2,000,000
        /// iterations. Salt and verifier must be non-null, 32 bytes each when enabled and empty
        /// when disabled, so a default-constructed configuration passes as a disabled one.
        /// </summary>
        static void ValidateConfiguration(StudioAuthenticationConfiguration config)
        {
            if (config == null || config.Version != 1 || config.Algorithm != "PBKDF2-HMAC-SHA256"
                || config.Iterations < Iterations || config.Iterations > 2000000 || config.Salt == null || config.Verifier == null
                || (config.Enabled ? (config.Salt.Length != 32 || config.Verifier.Length != 32) : (config.Salt.Length != 0 || config.Verifier.Length != 0)))
                throw Invalid();
        }
        /// <summary>
        /// Returns the decoded state only when the basic file, its wrapped envelope and the
        /// configuration file agree. A bare key or a missing configuration file is rejected, and
        /// the envelope's enabled flag and hash must match the file. The hash is over
        /// AtomicSettingsFile.Serialize of the parsed configuration, the same call
        /// SaveConfiguration hashed. The caller must dispose the returned state; on failure it is
        /// disposed here.
        /// </summary>
        static StudioAuthenticationEnvelope Load(string path, out GardetraWorkerBasicSetting basic, out StudioAuthenticationConfiguration config)
        {
            basic = ReadBasic(path); byte[] plain = Unprotect(basic.ProtectedSystemManagementKey); StudioAuthenticationEnvelope state = null;
            try
            {
                state = DecodePlain(plain);
                if (state == null || !File.Exists(ConfigurationPath(path))) throw Invalid();
                config = Read<StudioAuthenticationConfiguration>(File.ReadAllBytes(ConfigurationPath(path)));
                ValidateConfiguration(config);
                if (state.Enabled != config.Enabled || !Equal(state.ConfigurationHash, Hash(AtomicSettingsFile.Serialize(config)))) throw Invalid();
                return state;
            }
            catch { if (state != null) state.Dispose(); throw; }
            finally { Array.Clear(plain, 0, plain.Length); }
        }
        static StudioAuthenticationStatus Status(StudioAuthenticationEnvelope state, bool success = false)
        {
            // Zero ticks map to DateTime.MinValue, which IsLocked treats as unlocked.
            return new StudioAuthenticationStatus { Enabled = state.Enabled, Failures = state.Failures, LockedUntilUtc = new DateTime(state.LockedUntilTicks, DateTimeKind.Utc), Success = success };
        }
        /// <summary>
        /// False when the basic file is missing, its key slot is empty or the slot holds a bare
        /// key; in each of those cases an existing configuration file is inconsistent and throws.
        /// Otherwise the pair must Load, so an existing but mismatched pair throws rather than
        /// returning false.
        /// </summary>
        public static bool IsInitialized(string path)
        {
            using (Lock(path))
            {
                RecoverCore(path);
                if (!File.Exists(path)) { if (File.Exists(ConfigurationPath(path))) throw Invalid(); return false; }
                var basic = ReadBasic(path);
                if (basic.ProtectedSystemManagementKey == null || basic.ProtectedSystemManagementKey.Length == 0) { if (File.Exists(ConfigurationPath(path))) throw Invalid(); return false; }
                byte[] plain = Unprotect(basic.ProtectedSystemManagementKey);
                try
                {
                    using (var state = DecodePlain(plain))
                        if (state == null) { if (File.Exists(ConfigurationPath(path))) throw Invalid(); return false; }
                    GardetraWorkerBasicSetting b; StudioAuthenticationConfiguration c; using (Load(path, out b, out c)) return true;
                }
                finally { Array.Clear(plain, 0, plain.Length); }
            }
        }
        /// <summary>
        /// Upgrades a bare system key into an envelope plus a default, disabled configuration. It
        /// requires a system ID in the loaded system settings, a bare 32-byte key and no
        /// configuration file, and returns at once if already initialized.
        /// </summary>
        public static void Initialize(string path)
        {
            using (Lock(path)) {
                RecoverCore(path);
                if (IsInitialized(path)) return;
                var basic = ReadBasic(path);
                try { DataIntegratorUtils.LoadSystemSetting(basic, path).MappingExecutionSettings.RequireSystemId(); }
                catch (ManagementKeyException) { throw Invalid(); }
                byte[] plain = Unprotect(basic.ProtectedSystemManagementKey);
                try
                {
                    if (plain.Length != 32 || File.Exists(ConfigurationPath(path))) throw Invalid();
                    // The state takes a copy of the key; SaveConfiguration fills in the hash and
                    // commits both files together.
                    using (var state = new StudioAuthenticationEnvelope { Key = (byte[])plain.Clone() })
                        SaveConfiguration(path, basic, state, new StudioAuthenticationConfiguration());
                }
                finally { Array.Clear(plain, 0, plain.Length); }
            }
        }
        /// <summary>
        /// prepareLegacy runs under the same lock and only when initialization is still needed, so
        /// no other holder of the lock changes the files between it and Initialize.
        /// </summary>
        public static void EnsureInitialized(string path, Action prepareLegacy) { using (Lock(path)) { if (IsInitialized(path)) return; prepareLegacy(); Initialize(path); } }
        public static StudioAuthenticationStatus GetStatus(string path) { using (Lock(path)) { RecoverCore(path); GardetraWorkerBasicSetting basic; StudioAuthenticationConfiguration config; using (var state = Load(path, out basic, out config)) return Status(state); } }
        /// <summary>
        /// A null password is treated as empty. One the strict encoder rejects yields an empty
        /// array, which never equals the 32-byte verifier and so counts as a failed attempt.
        /// </summary>
        static byte[] Derive(string password, StudioAuthenticationConfiguration config)
        {
            byte[] value;
            try { value = Utf8.GetBytes(password ?? ""); }
            catch (EncoderFallbackException) { return new byte[0]; }
            try { return StudioPasswordDerivation.Derive(value, config.Salt, config.Iterations); }
            finally { Array.Clear(value, 0, value.Length); }
        }
        /// <summary>
        /// Counts Unicode code points: a surrogate pair counts once and an unpaired surrogate is
        /// rejected. Example: "abc" + one emoji + "de" is 7 UTF-16 units but 6 code points and
        /// passes; there is no upper limit.
        /// </summary>
        public static void ValidatePassword(string password)
        {
            int count = 0;
            if (password != null)
                for (int i = 0; i < password.Length; i++)
                {
                    if (char.IsHighSurrogate(password[i]) && i + 1 < password.Length && char.IsLowSurrogate(password[i + 1])) i++;
                    else if (char.IsSurrogate(password[i])) throw new ArgumentException(StudioAuthenticationText.Get("Length"));
                    count++;
                }
            if (count < 6) throw new ArgumentException(StudioAuthenticationText.Get("Length"));
        }
        static StudioAuthenticationStatus AuthenticateCore(string path, string password, GardetraWorkerBasicSetting basic, StudioAuthenticationEnvelope state, StudioAuthenticationConfiguration config, DateTime now, bool liveClock = false)
        {
            // While locked, returns without checking the password or counting another failure.
            if (state.LockedUntilTicks > now.Ticks) return Status(state);
            // With the gate disabled every password succeeds.
            if (!state.Enabled) return Status(state, true);
            byte[] candidate = Derive(password, config); bool success;
            try { success = Equal(candidate, config.Verifier); } finally { Array.Clear(candidate, 0, candidate.Length); }
            if (success)
            {
                // A success with no earlier failures or lock writes nothing.
                if (state.Failures == 0 && state.LockedUntilTicks == 0) return Status(state, true);
                state.Failures = 0; state.LockedUntilTicks = 0;
            }
            else
            {
                // With a live clock, the lock runs from the time after the slow derivation, not
                // the time before it.
                if (liveClock) now = DateTime.UtcNow;
                // Saturates at int.MaxValue instead of wrapping negative, which DecodePlain would
                // reject.
                if (state.Failures < int.MaxValue) state.Failures++;
                // Delay by failure count: 1 to 4 none, 5 to 6 one minute, 7 to 8 five minutes, 9
                // or more fifteen minutes. Example: a fifth wrong password at time T locks until T
                // + 1 minute, and the next wrong one after that makes 6 and locks for another
                // minute.
                int delay = state.Failures >= 9 ? 15 : state.Failures >= 7 ? 5 : state.Failures >= 5 ? 1 : 0;
                state.LockedUntilTicks = delay == 0 ? 0 : now.AddMinutes(delay).Ticks;
            }
            // Only the basic file changes; the configuration hash inside the envelope is kept, so
            // the pair still matches.
            basic.ProtectedSystemManagementKey = Protect(state);
            AtomicSettingsFile.WriteBytes(path, AtomicSettingsFile.Serialize(basic), true);
            return Status(state, success);
        }
        public static StudioAuthenticationStatus Authenticate(string path, string password) { return AuthenticateWithClock(path, password, null); }
        internal static StudioAuthenticationStatus AuthenticateAt(string path, string password, DateTime now) { return AuthenticateWithClock(path, password, now); }
        /// <summary>
        /// A fixed time is used for both the lock check and any new lock; without one, UtcNow is
        /// read and liveClock is set.
        /// </summary>
        static StudioAuthenticationStatus AuthenticateWithClock(string path, string password, DateTime? fixedTime)
        {
            using (Lock(path)) { RecoverCore(path); GardetraWorkerBasicSetting basic; StudioAuthenticationConfiguration config;
            using (var state = Load(path, out basic, out config)) return AuthenticateCore(path, password, basic, state, config, fixedTime ?? DateTime.UtcNow, !fixedTime.HasValue); }
        }
        /// <summary>
        /// Changes the gate after checking currentPassword through AuthenticateCore, so wrong
        /// attempts count toward the lockout. While the gate is off that check always succeeds, so
        /// enabling needs no current password.
        /// </summary>
        public static StudioAuthenticationStatus Configure(string path, string currentPassword, bool enabled, string newPassword)
        {
            // The new password is checked before the lock is taken.
            if (enabled) ValidatePassword(newPassword);
            using (Lock(path)) { RecoverCore(path); GardetraWorkerBasicSetting basic; StudioAuthenticationConfiguration config;
            using (var state = Load(path, out basic, out config))
            {
                var status = AuthenticateCore(path, currentPassword, basic, state, config, DateTime.UtcNow, true);
                if (!status.Success) return status;
                // Disabling a gate that is already off writes nothing.
                if (!state.Enabled && !enabled) return status;
                var after = new StudioAuthenticationConfiguration { Enabled = enabled };
                // A fresh 32-byte salt and a verifier derived with the configuration's default
                // 600,000 iterations.
                if (enabled) { after.Salt = ClientIdProtection.RandomBytes(32); after.Verifier = Derive(newPassword, after); }
                SaveConfiguration(path, basic, state, after);
                return Status(state, true);
            } }
        }
        /// <summary>
        /// Points the envelope at the new configuration by its hash, clears failures and lock, and
        /// commits the basic and configuration files as one pair.
        /// </summary>
        static void SaveConfiguration(string path, GardetraWorkerBasicSetting basic, StudioAuthenticationEnvelope state, StudioAuthenticationConfiguration config)
        {
            ValidateConfiguration(config);
            byte[] authAfter = AtomicSettingsFile.Serialize(config);
            state.Enabled = config.Enabled; state.ConfigurationHash = Hash(authAfter); state.Failures = 0; state.LockedUntilTicks = 0;
            basic.ProtectedSystemManagementKey = Protect(state);
            CommitPair(path, AtomicSettingsFile.Serialize(basic), authAfter);
        }
        /// <summary>
        /// CreateNew fails if the file already exists, and Flush(true) writes the bytes through to
        /// disk before the next step.
        /// </summary>
        static void WriteBackup(string path, byte[] bytes)
        {
            using (var stream = new FileStream(path, FileMode.CreateNew, FileAccess.Write, FileShare.None))
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush(true);
            }
        }
        /// <summary>
        /// Lets the Fault callback observe, or throw at, each named stage.
        /// </summary>
        static void Point(string name) { if (Fault != null) Fault(name); }
        /// <summary>
        /// Backs up both files as they are and as they will be, records their hashes in
        /// prepared.config, writes the configuration file and then the basic file, checks the pair
        /// with Load, writes committed.config and cleans up. A stop before prepared.config leaves
        /// both files untouched. After it and before committed.config, RecoverCore restores the
        /// before copies; after committed.config it only checks the new pair.
        /// </summary>
        static void CommitPair(string path, byte[] basicAfter, byte[] authAfter)
        {
            string directory = TransactionPath(path); string authPath = ConfigurationPath(path);
            // RecoverCore has already run under the same lock, so a directory still present here
            // is an unexpected state.
            if (Directory.Exists(directory)) throw Invalid();
            AtomicSettingsFile.CreateKeyDirectory(directory, path);
            byte[] basicBefore = File.ReadAllBytes(path); byte[] authBefore = File.Exists(authPath) ? File.ReadAllBytes(authPath) : null;
            WriteBackup(Path.Combine(directory, "basic.before"), basicBefore);
            // auth.before is written only when a configuration file existed, and the manifest
            // records this as AuthenticationExisted.
            if (authBefore != null) WriteBackup(Path.Combine(directory, "auth.before"), authBefore);
            WriteBackup(Path.Combine(directory, "basic.after"), basicAfter);
            WriteBackup(Path.Combine(directory, "auth.after"), authAfter);
            Point("BeforePrepared");
            var manifest = new UpdateManifest { AuthenticationExisted = authBefore != null, BasicBefore = Hash(basicBefore), AuthenticationBefore = authBefore == null ? new byte[0] : Hash(authBefore), BasicAfter = Hash(basicAfter), AuthenticationAfter = Hash(authAfter) };
            AtomicSettingsFile.WriteBytes(Path.Combine(directory, "prepared.config"), AtomicSettingsFile.Serialize(manifest), true);
            Point("Prepared");
            AtomicSettingsFile.WriteBytes(authPath, authAfter, true);
            Point("AuthenticationWritten");
            AtomicSettingsFile.WriteBytes(path, basicAfter, true);
            Point("BasicWritten");
            GardetraWorkerBasicSetting checkedBasic; StudioAuthenticationConfiguration checkedConfig;
            // If the written pair does not load, the exception leaves prepared.config without
            // committed.config, and the next RecoverCore rolls both files back.
            using (Load(path, out checkedBasic, out checkedConfig)) { }
            AtomicSettingsFile.WriteBytes(Path.Combine(directory, "committed.config"), AtomicSettingsFile.Serialize(manifest), true);
            Point("Committed");
            Cleanup(directory);
        }
        /// <summary>
        /// Returns a backup only when the manifest holds a 32-byte hash and the file's SHA-256
        /// matches it.
        /// </summary>
        static byte[] CheckedBackup(string directory, string name, byte[] expected)
        {
            string file = Path.Combine(directory, name);
            if (expected == null || expected.Length != 32 || !File.Exists(file)) throw Invalid();
            var value = File.ReadAllBytes(file); if (!Equal(Hash(value), expected)) throw Invalid(); return value;
        }
        static void Cleanup(string directory)
        {
            var allowed = new[] { "basic.before", "auth.before", "basic.after", "auth.after", "prepared.config", "committed.config" };
            // Nothing is deleted from a reparse point, a directory with subdirectories or one
            // holding unexpected files.
            if ((File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0 || Directory.GetDirectories(directory).Length != 0 || Directory.GetFiles(directory).Any(f => !allowed.Contains(Path.GetFileName(f)))) throw Invalid();
            foreach (var name in allowed.Where(n => n != "prepared.config" && n != "committed.config")) { string file = Path.Combine(directory, name); if (File.Exists(file)) File.Delete(file); }
            string prepared = Path.Combine(directory, "prepared.config"), committed = Path.Combine(directory, "committed.config");
            // committed.config is deleted last, so an interrupted cleanup still finds the
            // committed marker and takes the checking path instead of restoring from backups that
            // are already gone.
            if (File.Exists(prepared)) File.Delete(prepared);
            if (File.Exists(committed)) File.Delete(committed);
            Directory.Delete(directory);
        }
        public static void Recover(string path) { using (Lock(path)) { RecoverCore(path); } }
        static void RecoverCore(string path)
        {
            string directory = TransactionPath(path);
            // No transaction directory means nothing is pending.
            if (!Directory.Exists(directory)) return;
            if ((File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0) throw Invalid();
            string committed = Path.Combine(directory, "committed.config"), prepared = Path.Combine(directory, "prepared.config");
            // committed.config means the update or a rollback finished, so only the current files
            // are checked against its after hashes.
            if (File.Exists(committed))
            {
                var manifest = Read<UpdateManifest>(File.ReadAllBytes(committed));
                if (manifest.Version != 1 || !File.Exists(path) || !Equal(Hash(File.ReadAllBytes(path)), manifest.BasicAfter)) throw Invalid();
                // A rollback to a state with no configuration file must leave none, and must leave
                // a bare 32-byte key in the basic file.
                if (manifest.RolledBack && !manifest.AuthenticationExisted)
                {
                    if (File.Exists(ConfigurationPath(path))) throw Invalid();
                    byte[] plain = Unprotect(ReadBasic(path).ProtectedSystemManagementKey);
                    try { if (plain.Length != 32) throw Invalid(); }
                    finally { Array.Clear(plain, 0, plain.Length); }
                }
                else
                {
                    if (!File.Exists(ConfigurationPath(path)) || !Equal(Hash(File.ReadAllBytes(ConfigurationPath(path))), manifest.AuthenticationAfter)) throw Invalid();
                    GardetraWorkerBasicSetting basic; StudioAuthenticationConfiguration config;
                    using (Load(path, out basic, out config)) { }
                }
                Cleanup(directory);
                return;
            }
            // Without prepared.config the update stopped while writing backups, before either
            // target file was written, so the directory is simply removed.
            if (!File.Exists(prepared)) { Cleanup(directory); return; }
            var pending = Read<UpdateManifest>(File.ReadAllBytes(prepared));
            if (pending.Version != 1) throw Invalid();
            // Backups are used only when their hashes match the prepared manifest.
            byte[] basicBefore = CheckedBackup(directory, "basic.before", pending.BasicBefore), authBefore = pending.AuthenticationExisted ? CheckedBackup(directory, "auth.before", pending.AuthenticationBefore) : null;
            // The before state must be self-consistent: a bare key with no configuration backup,
            // or an envelope whose enabled flag and hash match the configuration backup.
            byte[] key = Unprotect(Read<GardetraWorkerBasicSetting>(basicBefore).ProtectedSystemManagementKey);
            try
            {
                using (var before = DecodePlain(key))
                {
                    if (before == null)
                    {
                        if (authBefore != null) throw Invalid();
                    }
                    else
                    {
                        if (authBefore == null) throw Invalid();
                        var config = Read<StudioAuthenticationConfiguration>(authBefore); ValidateConfiguration(config);
                        if (before.Enabled != config.Enabled || !Equal(before.ConfigurationHash, Hash(AtomicSettingsFile.Serialize(config)))) throw Invalid();
                    }
                }
            }
            finally { Array.Clear(key, 0, key.Length); }
            // Restores the before copies, and deletes a configuration file written by the
            // interrupted update when none existed before.
            AtomicSettingsFile.WriteBytes(path, basicBefore, true);
            if (authBefore != null) AtomicSettingsFile.WriteBytes(ConfigurationPath(path), authBefore, true);
            else if (File.Exists(ConfigurationPath(path))) File.Delete(ConfigurationPath(path));
            Point("Restored");
            // The rollback is recorded as a committed manifest whose after hashes describe the
            // restored files, so an interruption from here on leads to the checking path.
            var restored = new UpdateManifest { RolledBack = true, AuthenticationExisted = authBefore != null, BasicAfter = Hash(basicBefore), AuthenticationAfter = authBefore == null ? new byte[0] : Hash(authBefore) };
            AtomicSettingsFile.WriteBytes(committed, AtomicSettingsFile.Serialize(restored), true);
            Point("RestorationCommitted");
            Cleanup(directory);
        }
        /// <summary>
        /// XML record of one transaction; hash fields hold SHA-256 values, and AuthenticationBefore
        /// is empty when no configuration file existed.
        /// </summary>
        public sealed class UpdateManifest
        {
            public int Version { get; set; } = 1; public bool RolledBack { get; set; } = false; public bool AuthenticationExisted { get; set; }
            public byte[] BasicBefore { get; set; } public byte[] AuthenticationBefore { get; set; } public byte[] BasicAfter { get; set; } public byte[] AuthenticationAfter { get; set; }
        }
    }
    /// <summary>
    /// PBKDF2-HMAC-SHA256 producing 32 bytes, through Windows CNG in bcrypt.dll or, under Mono, the
    /// managed Rfc2898DeriveBytes.
    /// </summary>
    internal static class StudioPasswordDerivation
    {
        /// <summary>
        /// Flag that opens the SHA-256 provider as an HMAC provider, the form PBKDF2 uses as its
        /// pseudorandom function.
        /// </summary>
        const uint HmacAlgorithmHandle = 0x00000008;
        /// <summary>
        /// bcrypt.dll is loaded only from the System32 directory.
        /// </summary>
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("bcrypt.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern int BCryptOpenAlgorithmProvider(out AlgorithmHandle algorithm, string algorithmId, string implementation, uint flags);
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("bcrypt.dll", ExactSpelling = true)]
        static extern int BCryptDeriveKeyPBKDF2(AlgorithmHandle algorithm, [In] byte[] password, uint passwordLength, [In] byte[] salt, uint saltLength, ulong iterations, [Out] byte[] output, uint outputLength, uint flags);
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        [DllImport("bcrypt.dll", ExactSpelling = true)]
        static extern int BCryptCloseAlgorithmProvider(IntPtr algorithm, uint flags);
        internal static byte[] Derive(byte[] password, byte[] salt, int iterations)
        {
            if (password == null) throw new ArgumentNullException("password");
            if (salt == null) throw new ArgumentNullException("salt");
            if (iterations <= 0) throw new ArgumentOutOfRangeException("iterations");
            // Mono has no bcrypt.dll: the framework's managed PBKDF2 with HMAC-SHA256 gives the same
            // 32 bytes.
            if (AtomicSettingsFile.OnMono)
                using (var managed = new Rfc2898DeriveBytes(password, salt, iterations, HashAlgorithmName.SHA256)) return managed.GetBytes(32);
            AlgorithmHandle algorithm;
            // The handle is disposed even when opening failed; a zero handle counts as invalid, so
            // ReleaseHandle is not called for it.
            int status = BCryptOpenAlgorithmProvider(out algorithm, "SHA256", null, HmacAlgorithmHandle);
            using (algorithm)
            {
                CheckStatus(status);
                var output = new byte[32];
                // On failure the partly written output is cleared before the exception is
                // rethrown.
                try { CheckStatus(BCryptDeriveKeyPBKDF2(algorithm, password, (uint)password.Length, salt, (uint)salt.Length, (ulong)iterations, output, (uint)output.Length, 0)); return output; }
                catch { Array.Clear(output, 0, output.Length); throw; }
            }
        }
        /// <summary>
        /// Any nonzero NTSTATUS becomes a CryptographicException that carries the code in hex.
        /// </summary>
        static void CheckStatus(int status) { if (status != 0) throw new System.Security.Cryptography.CryptographicException("Windows PBKDF2 failed (NTSTATUS 0x" + status.ToString("X8") + ")."); }
        sealed class AlgorithmHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
        {
            public AlgorithmHandle() : base(true) { }
            /// <summary>
            /// The release counts as successful only when BCryptCloseAlgorithmProvider returns
            /// zero.
            /// </summary>
            protected override bool ReleaseHandle() { return BCryptCloseAlgorithmProvider(handle, 0) == 0; }
        }
    }
}
