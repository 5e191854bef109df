/*
 * Round-trips a password with Latin, Cyrillic and digit characters through Encrypt and Decrypt.
 * The test expects the secret to differ from the text and to decrypt back to it exactly.
 */
using Xunit;

namespace Telbebex.Tests.Core
{
    public class CryptographyTests
    {
        [Fact]
        public void EncryptThenDecryptGivesTheText()
        {
            var secret = Telbebex.Core.Cryptography.Cryptography.Encrypt("sa-Парола1");

            Assert.NotEqual("sa-Парола1", secret);
            Assert.Equal("sa-Парола1", Telbebex.Core.Cryptography.Cryptography.Decrypt(secret));
        }
    }
}
