using LaunchPad.Utilities;
using Xunit;

namespace LaunchPad.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void InvitationCodeRoundTrip()
        {
            Assert.Equal("42", EncryptUtils.AESDecrypt(EncryptUtils.AES("42")));
        }
    }
}
