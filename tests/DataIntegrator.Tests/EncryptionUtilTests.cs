/*
 * Round-trips a string through SerializerBytes and DeserializerBytes with one system id, and
 * checks that a different id does not give the original text back.
 */
using DataIntegratorCommon.Utils;
using Xunit;

namespace DataIntegrator.Tests {
    public class EncryptionUtilTests {

        [Fact]
        public void PasswordDecryptsWithItsSystemIdOnly() {
            const string systemId = "3F2A9C1B7D4E4A10";
            byte[] encrypted = "p@ss-ワード".SerializerBytes(systemId);

            Assert.Equal("p@ss-ワード", encrypted.DeserializerBytes(systemId));
            Assert.NotEqual("p@ss-ワード", encrypted.DeserializerBytes("0000000000000000"));
        }
    }
}
