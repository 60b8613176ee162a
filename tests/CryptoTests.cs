/*
 * Checks the passphrase-based Crypto wrapper: a hex text comes back unchanged after encrypting and
 * decrypting, text that is not hex or Base64 yields an empty string, and a failed decrypt stays
 * quiet unless the second constructor argument turns error reporting on.
 */
using System.Security.Cryptography;
using Xunit;

namespace DORTELIO.Shared.Crypto.Tests
{
    public class CryptoTests
    {
        [Theory]
        [InlineData("48656C6C6F")]
        [InlineData("00112233445566778899AABBCCDDEEFF")]
        public void DecryptGivesBackWhatEncryptTook(string hex)
        {
            Crypto crypto = new Crypto("secret");
            string enctext = crypto.Encrypt(hex);
            Assert.NotEqual(hex, enctext);
            Assert.Equal(hex, crypto.Decrypt(enctext));
        }

        [Fact]
        public void TextNotInTheFormatGivesEmpty()
        {
            Crypto crypto = new Crypto("secret");
            Assert.Equal("", crypto.Encrypt("not hex"));
            Assert.Equal("", crypto.Decrypt("not base64!"));
        }

        [Fact]
        public void FailedDecryptIsQuietUnlessErrorReportingIsOn()
        {
            // "AAAA" is valid Base64 for three bytes, so this failure comes from decryption itself
            // rather than from format checking.
            Assert.Equal("", new Crypto("secret").Decrypt("AAAA"));
            Assert.Throws<CryptographicException>(() => new Crypto("secret", true).Decrypt("AAAA"));
        }
    }
}
