using Synchro.ATMS.Integration.Model;
using Xunit;

namespace SynchroStudioTests.Atms
{
    public class AESEncryptionTests
    {
        // A text of several cipher blocks comes back whole, its last block included.
        [Fact]
        public void TextLongerThanTwoBlocksDecryptsWhole()
        {
            string text = "Signal timing of node 12, plan 3, cycle 90 s";

            Assert.Equal(text, AESEncryption.Decrypt(AESEncryption.Encrypt(text, "password"), "password"));
        }
    }
}
