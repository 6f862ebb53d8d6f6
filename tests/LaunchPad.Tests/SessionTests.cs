/*
 * Checks sign-in and the current user, token refresh, hub events after a refresh, and error
 * logging into a folder that does not yet exist.
 */
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LocalUpdater.Model;
using LocalUpdater.Utils;
using System;
using System.IO;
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
            // GetCurrentUser is expected to keep the very object it returns in the static
            // CurrentUser.
            Assert.Same(me, ApiInterface.CurrentUser);
        }

        [Fact]
        public async Task RefreshTokenKeepsTheSessionUnderANewToken()
        {
            var user = await SignIn("ben");
            string old = Tokken.Mytokken;

            // RefreshToken must replace the global token with a different bearer token that still
            // identifies the same user.
            await Api.RefreshToken();

            Assert.StartsWith("Bearer ", Tokken.Mytokken);
            Assert.NotEqual(old, Tokken.Mytokken);
            Assert.Equal(user.UserId, (await Api.GetCurrentUser()).UserId);
        }

        [Fact]
        public async Task LiveEventsStillArriveAfterTheTimersRefresh()
        {
            await SignIn("cal");
            var group = await Api.CreateNewGroup(new GroupCreateInModel { Name = "刷新测试" });
            await SocketService.BuildConnection();
            var created = new TaskCompletionSource<MessageModel>();
            // The handler filters by group id so a push from another group cannot complete the
            // task.
            SocketService.OnMessageCreated(m => { if (m.GroupId == group.Id) created.TrySetResult(m); });

            await Api.RefreshToken();
            // The connection is rebuilt after the refresh, and a message sent afterwards must
            // still reach the handler registered before it.
            await SocketService.BuildConnection();
            await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "刷新后" });

            Assert.Equal("刷新后", (await Within(created.Task)).Content);
        }

        [Fact]
        public void AnErrorIsLoggedBeforeTheLogFolderExists()
        {
            string dataAddress = GlobalVariable.dataAddress;
            // A fresh folder under the temp path that does not exist yet; ErrorLogTxt must create
            // it and write ErrorLog.txt there.
            GlobalVariable.dataAddress = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            try
            {
                LogUtils.ErrorLogTxt(new InvalidOperationException("二维码加载失败"));

                Assert.Contains("二维码加载失败", File.ReadAllText(GlobalVariable.dataAddress + "ErrorLog.txt"));
            }
            finally
            {
                // dataAddress is static and shared by all tests, so it is restored even when the
                // assertion fails.
                GlobalVariable.dataAddress = dataAddress;
            }
        }
    }
}
