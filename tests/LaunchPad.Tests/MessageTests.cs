/*
 * Exercises messages end to end: a reply echoed over the hub, file and voice attachments uploaded
 * and downloaded back, editing, revoking, and a group's drawing list. Each test signs in a
 * different user and creates that user's own group, so one test's messages never appear in
 * another's history.
 */
using LaunchPad.DataModel;
using LaunchPad.Service;
using LaunchPad.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using static LaunchPad.Tests.ServerFixture;

namespace LaunchPad.Tests
{
    [Collection("Server")]
    public class MessageTests
    {
        private static async Task<GroupModel> SignInWithGroup(string code)
        {
            await SignIn(code);
            return await Api.CreateNewGroup(new GroupCreateInModel { Name = code + "的讨论" });
        }

        /// <summary>
        /// Each file gets its own new folder under the temp path, so the exact name, which becomes
        /// the attachment name, can be used without clashing.
        /// </summary>
        private static string TempFile(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public async Task SendAReplyAndReceiveTheEchoOnTheHub()
        {
            var group = await SignInWithGroup("uma");
            var first = await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "原文" });
            await SocketService.BuildConnection();
            var created = new TaskCompletionSource<MessageModel>();
            SocketService.OnMessageCreated(m => created.TrySetResult(m));
            // The temp id is new per send; the HTTP reply and the hub push must both carry it back
            // unchanged next to the server id.
            string tempId = "PC:" + Guid.NewGuid();

            var sent = await MessageService.SendMessageAsync2(new MessageModel
            {
                GroupId = group.Id,
                Content = "收到",
                ToReplyMessageId = first.Id,
                MessageTempId = tempId,
                FileInfos = new List<GroupAttachModel>(),
            });

            Assert.Equal(tempId, sent.MessageTempId);
            Assert.Equal(first.Id, sent.ReplyMessage.Id);
            var pushed = await Within(created.Task);
            Assert.Equal(sent.Id, pushed.Id);
            Assert.Equal(tempId, pushed.MessageTempId);
        }

        [Fact]
        public async Task SendAFileThroughTheUploadPolicy()
        {
            var group = await SignInWithGroup("vic");
            string path = TempFile("方案.pdf", "pdf bytes");

            // UploadFiles returns attachment records that go straight into the message; the
            // content may be empty when a file is attached.
            var attachs = await Api.UploadFiles(new[] { path });
            var sent = await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "", Attachs = attachs });

            var file = Assert.Single(sent.FileInfos);
            Assert.Equal("方案.pdf", file.Name);
            // A .pdf attachment is expected to be classed as Doc.
            Assert.Equal(FileType.Doc, file.Type);
            Assert.Equal(attachs[0].OriginObjectKey, file.OriginObjectKey);
            // GetFileOssPath turns the object key into a URL, and downloading it must return
            // exactly the uploaded bytes.
            string url = Api.GetFileOssPath(file.OriginObjectKey);
            Assert.Equal("pdf bytes", new System.Net.WebClient().DownloadString(url));
        }

        [Fact]
        public async Task DownloadAVoiceMessageAsAllAudioDoes()
        {
            var group = await SignInWithGroup("wes");
            // Uploaded with an .amr name, the attachment is expected to be classed as Audio.
            var attachs = await Api.UploadFiles(new[] { TempFile("语音.amr", "voice bytes") });
            var sent = await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Attachs = attachs });
            var audio = sent.FileInfos[0];
            string local = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".amr");

            // DownloadAudio writes the URL's content to the local path, which uses a fresh Guid so
            // runs never share a file.
            Api.DownloadAudio(Api.GetFileOssPath(audio.OriginObjectKey), local);

            Assert.Equal(FileType.Audio, audio.Type);
            Assert.Equal("voice bytes", File.ReadAllText(local));
        }

        [Fact]
        public async Task EditOwnMessageAndReceiveMessageUpdated()
        {
            var group = await SignInWithGroup("xia");
            var message = await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "草稿" });
            await SocketService.BuildConnection();
            var updated = new TaskCompletionSource<MessageModel>();
            SocketService.OnMessageUpdated(m => updated.TrySetResult(m));

            // The edit call is synchronous; the handler was registered first, so the
            // MessageUpdated push cannot arrive unobserved.
            Api.ProjectTalkMessageEdit(new MessageEditInModel { Id = message.Id, GroupId = group.Id, MessageType = MessageType.Normal, Content = "定稿" });

            Assert.Equal("定稿", (await Within(updated.Task)).Content);
            // The history page must return the edited text as well, so the edit is stored and not
            // only pushed.
            Assert.Equal("定稿", Api.GetHistoryChat(group.Id, "0", "15").Single(m => m.Id == message.Id).Content);
        }

        [Fact]
        public async Task RevokeOwnMessageButNotAnotherMembers()
        {
            var group = await SignInWithGroup("yan");
            var own = await Api.ProjectTalkMessageCreateAsync(new MessageCreateInModel { GroupId = group.Id, Content = "撤回我" });
            await SignIn("zoe");
            await Api.JoinInGroupAsync(group.Id);

            // zoe is a member but not the author; her revoke is refused with a non-empty message
            // and leaves the message in place.
            var refused = Api.DeleteMessage(own.Id);
            await SignIn("yan");
            await SocketService.BuildConnection();
            var revoked = new TaskCompletionSource<MessageModel>();
            SocketService.OnMessageRovoked(m => revoked.TrySetResult(m));
            // As the author the delete succeeds with a null ErrorMessage, pushes the revoked
            // message's id, and removes it from history.
            var done = Api.DeleteMessage(own.Id);

            Assert.False(string.IsNullOrEmpty(refused.ErrorMessage.Message));
            Assert.Null(done.ErrorMessage);
            Assert.Equal(own.Id, (await Within(revoked.Task)).Id);
            Assert.DoesNotContain(Api.GetHistoryChat(group.Id, "0", "15"), m => m.Id == own.Id);
        }

        /// <summary>
        /// NewPostGet.DashBoardFileUpload names WPF's MessageBox, which Mono cannot load, so the
        /// drawing is uploaded here with the same multipart body before the list is read.
        /// </summary>
        [Fact]
        public async Task ListTheDrawingsOfAGroup()
        {
            var group = await SignInWithGroup("abe");
            // One file part whose content disposition names the file; the POST needs the group id
            // in the query and the signed-in token as Authorization.
            var content = new MultipartFormDataContentEx();
            var file = new ByteArrayContentEx(System.Text.Encoding.UTF8.GetBytes("dwg bytes"));
            file.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") { FileName = "一层平面.dwg" };
            content.Add(file);
            using (var client = new System.Net.Http.HttpClient())
            {
                // Mytokken already carries the "Bearer " prefix that SignIn adds.
                client.DefaultRequestHeaders.Add("Authorization", LaunchPad.Model.Tokken.Mytokken);
                (await client.PostAsync(LocalUpdater.Model.GlobalVariable.serviceadress + "/api/Files/UploadFile?groupId=" + group.Id, content)).EnsureSuccessStatusCode();
            }

            // The uploaded .dwg is expected to be the group's only drawing.
            var drawing = Assert.Single(NewPostGet.GetDrawingList(group.Id));

            Assert.Equal("一层平面.dwg", drawing.FileName);
            // The drawing's DocumentId must match one of the group's file records, tying the
            // drawing list to the group details.
            Assert.Contains(Api.GetProjectTalk(group.Id).Fileinfos, f => f.Id == drawing.DocumentId);
        }
    }
}
