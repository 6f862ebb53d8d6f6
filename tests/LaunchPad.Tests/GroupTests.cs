/*
 * Exercises group features end to end against the local server: listing and search, opening a
 * group with members and paged history, update, tags, invitation, membership and closing.
 * ServerFixture.SignIn replaces the process-wide token, so every call after it runs as the user
 * signed in last. Tests that await a hub push build the socket connection and register the handler
 * before the action that triggers it. They then wait on a TaskCompletionSource through Within, and
 * TrySetResult ignores any later pushes instead of throwing.
 */
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static LaunchPad.Tests.ServerFixture;

namespace LaunchPad.Tests
{
    [Collection("Server")]
    public class GroupTests
    {
        /// <summary>
        /// Creates a group whose description is derived from its name; with no tags given, params
        /// yields an empty array, so Tags is an empty list rather than null.
        /// </summary>
        private static async Task<GroupModel> CreateGroup(string name, params string[] tags)
        {
            return await Api.CreateNewGroup(new GroupCreateInModel { Name = name, Description = name + "的说明", Tags = tags.ToList() });
        }

        [Fact]
        public async Task ListGroupsThenSearchThemByName()
        {
            await SignIn("gina");
            var review = await CreateGroup("设计评审");
            var briefing = await CreateGroup("施工交底");
            var groups = MyServiceProvider.GetService<GroupService>();

            // The expected order puts the group created second first, so GetAllGroups is expected
            // to return groups newest first.
            var all = await groups.GetAllGroups(true);
            // SearchGroups runs without await after GetAllGroups; only the group whose name
            // contains the search text is expected back.
            var found = groups.SearchGroups("评审");

            Assert.Equal(new[] { briefing.Id, review.Id }, all.Select(g => g.Id));
            Assert.Equal(review.Id, Assert.Single(found).Id);
        }

        [Fact]
        public async Task OpenAGroupWithItsMembersAndHistoryPages()
        {
            var me = await SignIn("hugo");
            var group = await CreateGroup("周例会");
            // Twenty messages make one full page of 15 plus an older page of 5.
            for (int i = 1; i <= 20; i++)
            {
                await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "第" + i + "条" });
            }

            var details = Api.GetProjectTalk(group.Id);
            var members = Api.GetProjectMembers(group.Id).Items;
            // A cursor of "0" asks for the newest page: messages 6 to 20, 15 in all, so the 20th
            // is on it.
            var newest = await Api.GetHistoryChatAsync(group.Id, "0", "15");
            // The smallest id on the newest page becomes the cursor for the next page; ids are
            // compared as numbers, since string order would put "10" before "9".
            string top = newest.OrderBy(m => long.Parse(m.Id)).First().Id;
            // Only 20 − 15 = 5 older messages remain, and each must have an id below the cursor.
            var older = Api.GetHistoryChat(group.Id, top, "15");

            Assert.Equal("周例会", details.Name);
            Assert.Equal(me.UserId, details.Creator.UserId);
            Assert.Equal(me.UserId, Assert.Single(members).UserId);
            Assert.Equal(15, newest.Count);
            Assert.Contains(newest, m => m.Content == "第20条");
            Assert.Equal(5, older.Count);
            Assert.All(older, m => Assert.True(long.Parse(m.Id) < long.Parse(top)));
        }

        /// <summary>
        /// Hands out clients whose every request fails as it does when the network is down.
        /// </summary>
        private sealed class OfflineClients : HttpMessageHandler, IHttpClientFactory
        {
            /// <summary>
            /// disposeHandler is false, so disposing one client leaves this shared handler usable
            /// by the next.
            /// </summary>
            public HttpClient CreateClient(string name) => new HttpClient(this, false);

            /// <summary>
            /// Every request fails with HttpRequestException, the exception HttpClient raises when
            /// a host cannot be reached.
            /// </summary>
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
                => Task.FromException<HttpResponseMessage>(new HttpRequestException("网络不可用"));
        }

        [Fact]
        public async Task OpeningAGroupWithoutTheNetworkGivesAnEmptyGroup()
        {
            await SignIn("ivy");
            var offline = new ApiInterface(new OfflineClients());

            // GetProjectTalk is expected to absorb the failure and return a group whose Id is null
            // instead of throwing.
            Assert.Null(offline.GetProjectTalk("1").Id);
        }

        [Fact]
        public async Task CreateThenUpdateAGroupAndGetGroupUpdated()
        {
            await SignIn("ivan");
            // The connection is built under ivan's token, and the handler is registered before
            // UpdateGroup, so the GroupUpdated push cannot be missed.
            await SocketService.BuildConnection();
            var updated = new TaskCompletionSource<GroupModel>();
            SocketService.OnGroupUpdated(g => updated.TrySetResult(g));
            var group = await CreateGroup("初稿");

            var result = await Api.UpdateGroup(new GroupUpdateInModel { Id = group.Id, Name = "定稿", Description = "已更新", Tags = new List<string> { "结构" } });

            Assert.Equal("定稿", result.Name);
            var pushed = await Within(updated.Task);
            Assert.Equal(group.Id, pushed.Id);
            Assert.Equal(new[] { "结构" }, Api.GetProjectTalk(group.Id).Tags);
        }

        [Fact]
        public async Task CreateAndDeleteTags()
        {
            await SignIn("jill");

            // UserTagCreate is synchronous and returns the tag with its server id, which is how it
            // is found in GetMyTags before and after the delete.
            var tag = Api.UserTagCreate(new UserTagsModel { TagName = "暖通" });
            bool listed = Api.GetMyTags().Any(t => t.Id == tag.Id && t.TagName == "暖通");
            await Api.UserTagDelete(tag.Id);

            Assert.True(listed);
            Assert.DoesNotContain(Api.GetMyTags(), t => t.Id == tag.Id);
        }

        [Fact]
        public async Task TheTagDialogListsOwnTagsWithIdsAndChecksTheGroups()
        {
            await SignIn("jon");
            var civil = Api.UserTagCreate(new UserTagsModel { TagName = "土建" });
            Api.UserTagCreate(new UserTagsModel { TagName = "电气" });
            // The group's tag carries only a name, so the dialog has to match tags by TagName.
            var groupTags = new System.ComponentModel.BindingList<TagInfos> { new TagInfos { TagName = "土建" } };

            // Expected: jon's tags in creation order, checked only where the group has that name,
            // TagId as the string form of the numeric Id, and a new list rather than the group's
            // own.
            var tags = new LaunchPad.ViewModel.TagCreateViewVM(groupTags).AllTags;

            Assert.Equal(new[] { "土建", "电气" }, tags.Select(t => t.TagName));
            Assert.Equal(new[] { true, false }, tags.Select(t => t.IsChecked));
            Assert.Equal(civil.Id.ToString(), tags[0].TagId);
            Assert.NotSame(groupTags, tags);
        }

        [Fact]
        public async Task InviteByCodeThenJoinAndTheOwnerSeesGroupJoined()
        {
            await SignIn("kate");
            var group = await CreateGroup("邀请测试");
            // kate's connection is built before leo signs in, so the GroupJoined push reaches the
            // owner even though the join uses leo's token.
            await SocketService.BuildConnection();
            var joined = new TaskCompletionSource<GroupUserJoinModel>();
            SocketService.OnGroupJoined(j => joined.TrySetResult(j));
            // The invitation code is the group id encrypted; the test expects it to end in '=' and
            // to decrypt back to the id.
            string code = EncryptUtils.AES(group.Id);

            var leo = await SignIn("leo");
            var result = await Api.JoinInGroupAsync(EncryptUtils.AESDecrypt(code));

            Assert.EndsWith("=", code);
            Assert.Equal(leo.UserId, result.User.UserId);
            var pushed = await Within(joined.Task);
            Assert.Equal(group.Id, pushed.Id);
            Assert.Equal(leo.UserId, pushed.User.UserId);
        }

        [Fact]
        public async Task TheOwnerRemovesAMemberButAMemberCannot()
        {
            var owner = await SignIn("mia");
            var group = await CreateGroup("成员管理");
            var ned = await SignIn("ned");
            await Api.JoinInGroupAsync(group.Id);
            var oli = await SignIn("oli");
            await Api.JoinInGroupAsync(group.Id);

            // oli is still signed in here, so a plain member tries to remove ned and is expected
            // to fail; the owner then removes oli.
            Api.RemoveMember(new GroupRemoveMemberModel { GroupId = group.Id, UserId = ned.UserId });
            await SignIn("mia");
            Api.RemoveMember(new GroupRemoveMemberModel { GroupId = group.Id, UserId = oli.UserId });

            // Ordering by "is ned" sorts false before true, so the owner comes first and ned
            // second whatever order the server uses; oli must be gone.
            Assert.Equal(new[] { owner.UserId, ned.UserId }, Api.GetProjectMembers(group.Id).Items.Select(u => u.UserId).OrderBy(u => u == ned.UserId));
        }

        [Fact]
        public async Task QuitAGroupAndGetGroupQuited()
        {
            await SignIn("pam");
            var group = await CreateGroup("退出测试");
            var quinn = await SignIn("quinn");
            await Api.JoinInGroupAsync(group.Id);
            // The connection is built as quinn, the member who quits, and the push must carry both
            // the group id and quinn's id.
            await SocketService.BuildConnection();
            var quited = new TaskCompletionSource<UserQuitModel>();
            SocketService.OnGroupQuited(q => quited.TrySetResult(q));

            Api.QuitGroup(group.Id);

            var pushed = await Within(quited.Task);
            Assert.Equal(group.Id, pushed.Id);
            Assert.Equal(quinn.UserId, pushed.UserId);
            // Items may be null after the quit, so an empty list stands in before checking quinn
            // is absent.
            Assert.DoesNotContain(Api.GetProjectMembers(group.Id).Items ?? new List<UserDataModel>(), u => u.UserId == quinn.UserId);
        }

        [Fact]
        public async Task OnlyTheOwnerClosesAGroup()
        {
            await SignIn("ray");
            var group = await CreateGroup("关闭测试");
            await SignIn("sue");
            await Api.JoinInGroupAsync(group.Id);

            // sue is a member but not the owner; her close is refused with a non-empty message and
            // the group stays open.
            var refused = await Api.CloseGroupAsync(group.Id);
            await SignIn("ray");
            await SocketService.BuildConnection();
            var closed = new TaskCompletionSource<GroupModel>();
            SocketService.OnGroupClosed(g => closed.TrySetResult(g));
            await Api.CloseGroupAsync(group.Id);

            Assert.False(string.IsNullOrEmpty(refused.ErrorMessage.Message));
            Assert.Equal("Closed", (await Within(closed.Task)).GroupState);
            Assert.Equal("Closed", Api.GetProjectTalk(group.Id).GroupState);
        }

        [Fact]
        public async Task JoiningAnUnknownGroupOrWithAnUnreadableCode()
        {
            await SignIn("tom");

            // No group has this id; the result has no user and carries the server's exact error
            // text.
            var unknown = await Api.JoinInGroupAsync("999999");

            Assert.Null(unknown.User);
            Assert.Equal("该讨论已删除", unknown.ErrorMessage.Message);
            // Two codes that cannot be decrypted both give string.Empty instead of an exception.
            Assert.Equal(string.Empty, EncryptUtils.AESDecrypt("这不是邀请码="));
            Assert.Equal(string.Empty, EncryptUtils.AESDecrypt("AAAAAAAAAAAAAAAAAAAAAA=="));
        }
    }
}
