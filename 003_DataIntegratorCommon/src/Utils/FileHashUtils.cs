/*
 * Detects whether a content file changed since the last run by keeping its SHA-1 hash in a small
 * text file, named after the mapping ID, inside a given folder. The constructor loads the stored
 * hash into LastHashCode. SetCurentHashCodeFromContentFile then hashes the content file into
 * NewFileHashCode and at once overwrites the stored hash. IsFileChanged compares the two in-memory
 * values, so it means something only after that call; LastHashCode keeps the value read at
 * construction.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace DataIntegratorCommon.Utils
{
    internal class FileHashUtils
    {
        /// <summary>
        /// One SHA-1 instance is held statically and shared by every FileHashUtils object.
        /// </summary>
        private static readonly HashAlgorithm hashProvider = new SHA1CryptoServiceProvider();
        private string HashCodeFilePath;
        private string MappingID;

        internal string LastHashCode = "";
        internal string NewFileHashCode = "";

        internal FileHashUtils(string filePath, string mappingID)
        {
            this.HashCodeFilePath = filePath;
            this.MappingID = mappingID;

            this.LastHashCode = this.ReadLastMappingHashCode();
        }

        internal void SetCurentHashCodeFromContentFile(string filePath)
        {
            this.NewFileHashCode = this.CalcHashCodeFromFile(filePath);
            this.SaveCurentHashCode();
        }

        internal void SaveCurentHashCode()
        {
            this.SaveMappingHashCodeToFile(this.NewFileHashCode);
        }

        internal bool IsFileChanged()
        {
            // With no stored file LastHashCode is "X", which never equals a computed value
            // (lowercase hex or ""), so the first run always reports a change.
            return this.LastHashCode != this.NewFileHashCode;
        }

        /// <summary>
        /// Calculate hash code from File.
        /// </summary>
        internal string CalcHashCodeFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return "";
            }

            // Up to three attempts, 200 ms apart, to ride out a lock held by another process;
            // after the third failure the result is "", the same as for a missing file.
            for (int i = 1; i <= 3; i++)
            {
                try
                {
                    using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // BitConverter gives "0A-1B-..."; lowercasing and removing the dashes
                        // turns this into "0a1b...", 40 characters for SHA-1.
                        return BitConverter.ToString(hashProvider.ComputeHash(stream)).ToLower().Replace("-", "");
                    }
                }
                catch (Exception ex) //The process cannot access the file '...' because another process has locked a portion of the file. 
                {
                    DataIntegratorUtils.log.Error(ex.Message);
                    if (i == 3)
                    {
                        return "";
                    }
                    else
                    {
                        Thread.Sleep(200);
                    }
                }
            }

            return "";
        }

        private string ReadHashCodeFromFile(string hashcodefilePath)
        {
            if (File.Exists(hashcodefilePath))
            {
                return File.ReadAllText(hashcodefilePath);
            }
            else
            {
                // "X" stands for "no previous hash" and can never match a real hash.
                return "X";
            }
        }

        internal string ReadLastMappingHashCode()
        {
            return this.ReadHashCodeFromFile(this.GetHashCodeFileName());
        }

        internal void SaveHashCodeToFile(string hashcodefilePath, string hashCode)
        {
            File.WriteAllText(hashcodefilePath, hashCode);
        }

        internal void SaveMappingHashCodeToFile(string hashCode)
        {
            File.WriteAllText(this.GetHashCodeFileName(), hashCode);
        }

        private string GetHashCodeFileName()
        {
            // The stored hash lives at folder plus mapping ID, e.g. folder "C:\h" and ID "M01"
            // give "C:\h\M01".
            return Path.Combine(this.HashCodeFilePath, this.MappingID);
        }
    }
}
