/*
 * Two checks on Studio password helpers: StudioPasswordDerivation.Derive must produce a fixed
 * 32-byte value for a known password, salt and 4096 iterations, and three AtomicSettingsFile.Write
 * calls on one path must leave the last value readable and no other file beside it.
 */
using System;
using System.IO;
using System.Text;
using DataIntegratorCommon.Utils;
using Xunit;

namespace DataIntegrator.Tests {
    public class MonoPathsTests {

        [Fact]
        public void StudioPasswordDerivationMatchesPbkdf2HmacSha256Vector() {
            byte[] derived = StudioPasswordDerivation.Derive(
                Encoding.ASCII.GetBytes("passwordPASSWORDpassword"),
                Encoding.ASCII.GetBytes("saltSALTsaltSALTsaltSALTsaltSALTsalt"), 4096);

            // Compared as lowercase hex without dashes; 64 hex digits are 32 derived bytes.
            Assert.Equal("348c89dbcbd32b2f32d814b8116e84cf2b17347ebc1800181c4e2a1fb8dd53e1",
                BitConverter.ToString(derived).Replace("-", "").ToLowerInvariant());
        }

        [Fact]
        public void SettingsRewriteLandsWithNewContent() {
            // A fresh temp directory per run; the test never creates it, so the first Write has
            // to.
            string directory = Path.Combine(Path.GetTempPath(), "gardetra-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(directory, "StudioAuthentication.config");
            try {
                AtomicSettingsFile.Write(path, new StudioAuthenticationConfiguration { Iterations = 600000 }, false);
                AtomicSettingsFile.Write(path, new StudioAuthenticationConfiguration { Iterations = 700000 }, false);
                // The last call passes true, unlike the first two, and its value is the one read
                // back.
                AtomicSettingsFile.Write(path, new StudioAuthenticationConfiguration { Iterations = 800000 }, true);

                Assert.Equal(800000, AtomicSettingsFile.Read<StudioAuthenticationConfiguration>(path).Iterations);
                // Only the settings file remains, so the three writes left nothing else in the
                // directory.
                Assert.Equal(new[] { path }, Directory.GetFiles(directory));
            } finally {
                // Recursive delete clears the directory even after a failed assertion.
                Directory.Delete(directory, true);
            }
        }
    }
}
