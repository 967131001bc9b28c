/*
 * Saves and loads XML settings files so that a failed write leaves the previous file in place, and
 * on Windows can limit a settings file and its folder to a small set of accounts. Write checks the
 * object against the file already on disk, stamps the object, serializes it with Serialize and
 * hands the bytes to WriteBytes. WriteBytes writes a temporary file beside the target, applies the
 * access rules built by KeyFileSecurity, checks that the bytes parse as XML, and only then swaps
 * the temporary file into place. CreateKeyDirectory reuses the same rules for a folder that is to
 * hold copies of a key file.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using DataIntegratorCommon.Setting;

namespace DataIntegratorCommon.Utils
{
    internal static class AtomicSettingsFile
    {
        // Mono has no Windows ACLs, identities or WMI; there the steps that only set Windows
        // security are left out.
        internal static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        /// <summary>
        /// Deserializes the whole file as T with DTDs prohibited and no XML resolver, so the file
        /// cannot pull in external entities; a missing or malformed file throws from XmlReader or
        /// XmlSerializer.
        /// </summary>
        internal static T Read<T>(string path)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(path, settings))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>
        /// Produces UTF-8 without a byte-order mark. CloseOutput is false, so disposing the writer
        /// at the end of the inner block flushes it but leaves the memory stream open for ToArray.
        /// </summary>
        internal static byte[] Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false),
                    Indent = true,
                    CloseOutput = false
                }))
                {
                    new XmlSerializer(value.GetType()).Serialize(writer, value);
                }

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Refuses to overwrite when the copy on disk no longer matches what this object was loaded
        /// from, then saves. Every check below is skipped when the file does not exist yet, so a
        /// first save is never blocked by them.
        /// </summary>
        internal static void Write(string path, object value, bool restrict)
        {
            var local = value as GardetraWorkerBasicSetting;
            // The stamp the object carried when it was read; a value that is not worker settings
            // keeps default(DateTime) and never uses it.
            var oldStamp = local?.LastUpdateTime ?? default(DateTime);
            if (local != null && File.Exists(path))
            {
                var current = Read<GardetraWorkerBasicSetting>(path);
                // Optimistic concurrency check. Example: the object was loaded with stamp T1 and
                // another process has since saved T2; T2 differs from T1, so this save throws
                // instead of overwriting the newer file.
                if (current.LastUpdateTime != oldStamp)
                {
                    throw ManagementKeyException.FromResource("LocalSettingsChanged");
                }
            }

            if (local != null && File.Exists(path))
            {
                var current = Read<GardetraWorkerBasicSetting>(path);
                // All three protected key blobs must match the disk byte for byte, so an ordinary
                // settings save cannot replace, drop or roll back a management key. SameBytes
                // counts two nulls as equal.
                if (!SameBytes(current.ProtectedSystemManagementKey, local.ProtectedSystemManagementKey) ||
                    !SameBytes(current.ProtectedCustomerManagementKey, local.ProtectedCustomerManagementKey) ||
                    !SameBytes(current.PreviousCustomerManagementKey, local.PreviousCustomerManagementKey))
                {
                    throw ManagementKeyException.FromResource("UseKeySettings");
                }
            }

            var defaults = value as GardetraSystemSettings;
            if (defaults != null && File.Exists(path))
            {
                var current = Read<GardetraSystemSettings>(path);
                var currentId = current.MappingExecutionSettings?.ClientId;
                var newId = defaults.MappingExecutionSettings?.ClientId;
                // A system settings save must carry the same ClientId content that is already on
                // disk. A null on either side also refuses, so this path cannot set, clear or
                // change the ClientId of an existing file.
                if (currentId == null || newId == null || !currentId.SequenceEqual(newId))
                {
                    throw ManagementKeyException.FromResource("SharedClientIdChanged");
                }
            }

            try
            {
                if (local != null)
                {
                    // The new stamp goes on the object before serializing, so the file and the
                    // in-memory object agree and the next Write passes the stamp check.
                    local.LastUpdateTime = DateTime.Now;
                }

                WriteBytes(path, Serialize(value), restrict);
            }
            catch
            {
                // On any failure the old stamp is restored, so the object still matches the file
                // that was left in place and the caller can retry.
                if (local != null)
                {
                    local.LastUpdateTime = oldStamp;
                }
                throw;
            }
        }

        /// <summary>
        /// Replaces the file at path with data so that readers see either the old content or the
        /// new content, never a partial file. With restrict set on Windows, the folder is hardened
        /// and the file gets the key-file rules; without it, a replaced file keeps its current
        /// rules.
        /// </summary>
        internal static void WriteBytes(string path, byte[] data, bool restrict)
        {
            var final = Path.GetFullPath(path);
            var directory = Path.GetDirectoryName(final);
            Directory.CreateDirectory(directory);
            FileSecurity security = null;
            if (restrict && !OnMono)
            {
                HardenDirectory(directory);
                security = KeyFileSecurity(final);
                // An existing target also gets the restricted rules before the swap, so those
                // rules are already in place even if the replace below fails.
                if (File.Exists(final))
                {
                    File.SetAccessControl(final, security);
                }
            }

            // The temporary name is random and sits in the target's folder, so File.Replace and
            // File.Move stay on one volume. FileMode.CreateNew throws rather than reuse a file
            // that already exists.
            var temp = Path.Combine(directory, ".gardetra-" + Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                using (var stream = new FileStream(temp, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                {
                    // Rules are applied to the temporary file before any data is written, so the
                    // bytes never sit on disk under looser rules. Without restricted rules, the
                    // target's current rules are copied so the swap does not widen access.
                    if (security != null) File.SetAccessControl(temp, security);
                    else if (File.Exists(final) && !OnMono) File.SetAccessControl(temp, File.GetAccessControl(final));
                    stream.Write(data, 0, data.Length);
                    // Flush(true) pushes the bytes through the operating-system cache to the disk
                    // before the swap.
                    stream.Flush(true);
                }

                var validate = temp;
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(validate, settings))
                {
                    // Reading every node checks that the temporary file is well-formed XML. A
                    // parse error throws here, before the target is touched, and the finally block
                    // then removes the temporary file.
                    while (reader.Read()) { }
                }

                if (File.Exists(final))
                {
                    // Swaps the target for the temporary file in one step; no backup copy is kept
                    // because the backup name is null.
                    File.Replace(temp, final, null);
                }
                else
                {
                    File.Move(temp, final);
                }
            }
            finally
            {
                // After a successful swap the temporary file is gone, so this only removes what a
                // failed write left behind.
                if (File.Exists(temp)) File.Delete(temp);
            }
        }

        /// <summary>
        /// On Mono the folder is created with default rules.
        /// </summary>
        internal static void CreateKeyDirectory(string directory, string keyFile)
        {
            if (OnMono)
            {
                Directory.CreateDirectory(directory);
                return;
            }

            // The folder holds copies of the key file, so it is created with the key file's
            // restricted rules, inherited by every file in it, before any copy is written.
            var security = new DirectorySecurity();
            // Protection is on and no inherited rules are kept, so the folder's access comes only
            // from the rules copied below.
            security.SetAccessRuleProtection(true, false);
            foreach (FileSystemAccessRule rule in KeyFileSecurity(Path.GetFullPath(keyFile))
                .GetAccessRules(true, false, typeof(SecurityIdentifier)))
            {
                // Each allow rule of the key file is copied with container and object inheritance,
                // so files and subfolders created later get the same grants.
                security.AddAccessRule(new FileSystemAccessRule(
                    rule.IdentityReference,
                    rule.FileSystemRights,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));
            }

            Directory.CreateDirectory(directory, security);
        }

        /// <summary>
        /// True for identities that cover many users: everyone, authenticated users, the built-in
        /// Users group, interactive logons, and any SID ending in -513. HardenDirectory downgrades
        /// these grants and KeyFileSecurity drops them.
        /// </summary>
        private static bool Broad(SecurityIdentifier sid)
        {
            return sid.IsWellKnown(WellKnownSidType.WorldSid) ||
                   sid.IsWellKnown(WellKnownSidType.AuthenticatedUserSid) ||
                   sid.IsWellKnown(WellKnownSidType.BuiltinUsersSid) ||
                   sid.IsWellKnown(WellKnownSidType.InteractiveSid) ||
                   sid.Value.EndsWith("-513", StringComparison.Ordinal);
        }

        internal static bool SameBytes(byte[] left, byte[] right)
        {
            // Null equals only null; otherwise the lengths and every byte must match, so an empty
            // array and null differ.
            return left == null ? right == null : right != null && left.SequenceEqual(right);
        }

        /// <summary>
        /// Keeps the folder readable for broad groups but removes their write rights, and gives the
        /// current user full control.
        /// </summary>
        private static void HardenDirectory(string directory)
        {
            var security = Directory.GetAccessControl(directory);
            // Protecting with preserveInheritance set to true turns inherited rules into explicit
            // ones, so they can be edited here and later changes to the parent folder no longer
            // flow in.
            security.SetAccessRuleProtection(true, true);
            foreach (FileSystemAccessRule rule in security.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {
                if (rule.AccessControlType == AccessControlType.Allow &&
                    Broad((SecurityIdentifier)rule.IdentityReference))
                {
                    security.RemoveAccessRuleSpecific(rule);
                    // Example: a rule granting Users Modify becomes Users ReadAndExecute with the
                    // same inheritance flags. Deny rules and rules for other identities are left
                    // unchanged.
                    security.AddAccessRule(new FileSystemAccessRule(
                        rule.IdentityReference,
                        FileSystemRights.ReadAndExecute,
                        rule.InheritanceFlags,
                        rule.PropagationFlags,
                        AccessControlType.Allow));
                }
            }

            // Added last so the account running this code can still manage the folder after the
            // broad rights are cut.
            security.AddAccessRule(new FileSystemAccessRule(
                WindowsIdentity.GetCurrent().User,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow));
            Directory.SetAccessControl(directory, security);
        }

        /// <summary>
        /// Builds a protected rule set without applying it. The set gives full control to the
        /// current user, Administrators and LocalSystem, keeps the allow rules already on the file
        /// at path that are not broad, and grants Read to the account the queried worker service
        /// runs as.
        /// </summary>
        private static FileSecurity KeyFileSecurity(string path)
        {
            var security = new FileSecurity();
            security.SetAccessRuleProtection(true, false);
            Action<SecurityIdentifier, FileSystemRights> allow = (sid, rights) => security.AddAccessRule(
                new FileSystemAccessRule(sid, rights, AccessControlType.Allow));
            allow(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl);
            allow(new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null), FileSystemRights.FullControl);
            allow(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), FileSystemRights.FullControl);
            if (File.Exists(path))
            {
                foreach (FileSystemAccessRule rule in File.GetAccessControl(path)
                    .GetAccessRules(true, true, typeof(SecurityIdentifier)))
                {
                    if (rule.AccessControlType == AccessControlType.Allow &&
                        !Broad((SecurityIdentifier)rule.IdentityReference))
                    {
                        // Carrying these rules over keeps accounts that were granted access one by
                        // one. Broad groups are left out, so the result grants nothing to everyone
                        // or to all users.
                        allow((SecurityIdentifier)rule.IdentityReference, rule.FileSystemRights);
                    }
                }
            }

            try
            {
                using (var searcher = new ManagementObjectSearcher(
                    "SELECT StartName FROM Win32_Service WHERE Name='SimpleDataIntegratorWorker'"))
                using (var services = searcher.Get())
                {
                    foreach (ManagementBaseObject row in services)
                    {
                        var account = ((ManagementObject)row)["StartName"] as string;
                        // LocalSystem already has full control above, and an empty start name
                        // gives no account to add.
                        if (string.IsNullOrEmpty(account) || account == "LocalSystem") continue;
                        // Service accounts given by their built-in names map to their well-known
                        // SIDs. Any other name is translated to a SID, and a leading .\ is
                        // replaced by the machine name; for example, .\svc becomes the machine
                        // name followed by \svc.
                        if (account == @"NT AUTHORITY\LocalService")
                            allow(new SecurityIdentifier(WellKnownSidType.LocalServiceSid, null), FileSystemRights.Read);
                        else if (account == @"NT AUTHORITY\NetworkService")
                            allow(new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null), FileSystemRights.Read);
                        else
                            allow((SecurityIdentifier)new NTAccount(account.StartsWith(@".\", StringComparison.Ordinal)
                                    ? Environment.MachineName + account.Substring(1) : account)
                                .Translate(typeof(SecurityIdentifier)), FileSystemRights.Read);
                    }
                }
            }
            catch (ManagementException)
            {
            }
            catch (IdentityNotMappedException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }

            // A WMI, name-mapping, permission or COM failure during the service lookup leaves out
            // only the service account's rule; the rest of the rule set is still returned.
            return security;
        }
    }
}
