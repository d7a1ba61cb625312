/*
 * Checks that Encrypt and Decrypt with the same flag give back a text with non-ASCII letters after
 * a round trip, and that Decrypt of input that is not Base64 throws FormatException.
 */
using System;
using VelraTra;
using Xunit;

namespace VelraTra.Tests
{
    /// <summary>
    /// Encryption helpers.
    /// </summary>
    public class ExtensionTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheTextBack()
        {
            string cipher = Extension.Encrypt("xin chào", true);

            Assert.NotEqual("xin chào", cipher);
            Assert.Equal("xin chào", Extension.Decrypt(cipher, true));
        }

        [Fact]
        public void DecryptOfTextThatIsNotBase64Throws()
        {
            Assert.Throws<FormatException>(() => Extension.Decrypt("not base64!", true));
        }
    }
}
