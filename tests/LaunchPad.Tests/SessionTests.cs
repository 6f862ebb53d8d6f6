using LaunchPad.Interface;
using LaunchPad.Model;
using System.Threading.Tasks;
using Xunit;
using static LaunchPad.Tests.ServerFixture;

namespace LaunchPad.Tests
{
    [Collection("Server")]
    public class SessionTests
    {
        [Fact]
        public async Task SignInThenReadTheCurrentUser()
        {
            var user = await SignIn("amy");

            var me = await Api.GetCurrentUser();

            Assert.Equal("amy", me.NickName);
            Assert.Equal(user.UserId, me.UserId);
            Assert.Same(me, ApiInterface.CurrentUser);
        }

        [Fact]
        public async Task RefreshTokenKeepsTheSessionUnderANewToken()
        {
            var user = await SignIn("ben");
            string old = Tokken.Mytokken;

            await Api.RefreshToken();

            Assert.StartsWith("Bearer ", Tokken.Mytokken);
            Assert.NotEqual(old, Tokken.Mytokken);
            Assert.Equal(user.UserId, (await Api.GetCurrentUser()).UserId);
        }
    }
}
