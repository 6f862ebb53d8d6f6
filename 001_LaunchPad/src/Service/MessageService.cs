/*
 * Turns the chat input document into outgoing text and attachment lists, sends messages through
 * ApiInterface, fetches history pages over HTTP and merges messages into the view model's list.
 * GetTempMessageModel builds a MessageModel whose FileInfos paths SendMessageAsync2 uploads before
 * it creates the message on the server. Both document readers make the same walk over the
 * paragraphs. They turn mentions into "${userId} " tokens, and they first write images that have
 * no file behind them to PNG files under GlobalVariable.dataAddress. AddMessageToList is the only
 * member that takes the class's shared lock.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Utilities;
using LaunchPad.ViewModel;
using log4net;
using Newtonsoft.Json;
using LaunchPad.DataModel;
using System.Threading.Tasks;
using LaunchPad.View;
using LaunchPad.UIUtils;
using LocalUpdater.Model;
using System.Net;

namespace LaunchPad.Service
{
    public class MessageService
    {

        /// <summary>
        /// 同步锁
        /// </summary>
        private static readonly object lockObj = new object();

        public static List<ProjectTalkMessageModel> GetHistoryMessage(string projectid, string topMessageId, int pageSize = 20)
        {
            List<ProjectTalkMessageModel> messages = null;
            try
            {
                // topMessageId is sent as nextMessageId, the paging cursor, and the response body
                // is read as a JSON array of messages.
                messages = JsonConvert.DeserializeObject<List<ProjectTalkMessageModel>>(WebRequestUtils.Get($"{GlobalVariable.serviceadress}/api/ProjectTalkMessage/GetPageList?projectId={projectid}&pageSize={pageSize}&nextMessageId={topMessageId}"));
            }
            catch (WebException ex)
            {
                // A WebException leaves messages null, so the caller gets null instead of an
                // exception; JSON and other errors still propagate.
                ex.ToString();
            }
            return messages;

        }

        public static (string, List<string>) GetSendMessageFromRichTextBox(FlowDocument ShowSendMessage, List<UserDataModel> AllUsers)
        {
            List<string> SendPaths = new List<string>();
            StringBuilder SendMessage = new StringBuilder();
            // Each block is cast to Paragraph, so any other block type, such as a list or table,
            // throws InvalidCastException.
            foreach (Block block in ShowSendMessage.Blocks)
            {
                foreach (Inline item in ((Paragraph)block).Inlines)
                {
                    if (item is Run)
                    {
                        SendMessage.Append(((Run)item).Text);
                    }
                    else if (item is InlineUIContainer)
                    {
                        var child = ((InlineUIContainer)item).Child;
                        if (child is AllDocs)
                        {
                            SendPaths.Add(((AllDocs)child).docname.Tag.ToString());
                        }
                        else if (child is AllPics)
                        {
                            // An InteropBitmap source has no file path, so it is encoded to a new
                            // PNG under dataAddress, named by a fresh GUID, and that path is sent
                            // instead.
                            if (((AllPics)child).pic.Source is InteropBitmap)
                            {
                                var path = GlobalVariable.dataAddress + Guid.NewGuid().ToString() + ".png";
                                using (FileStream fs = new FileStream(path, FileMode.Create))
                                {
                                    PngBitmapEncoder e = new PngBitmapEncoder();
                                    BitmapFrame f = BitmapFrame.Create((BitmapSource)((AllPics)child).pic.Source);
                                    e.Frames.Add(f);
                                    e.Save(fs);
                                    fs.Close();
                                    SendPaths.Add(path);
                                }
                            }
                            else
                            {
                                // A BitmapImage already points at a file, so its local path is
                                // used directly; a source of any other type makes the as-cast null
                                // and throws here.
                                SendPaths.Add((((AllPics)child).pic.Source as BitmapImage).UriSource.LocalPath);
                            }
                        }
                        else if (child is Selectuser)
                        {
                            string willAddName = ((Selectuser)child).choosename.Content.ToString().Trim();
                            // A label like "@Alice" becomes "@" followed by "${u1} " when the
                            // Tag's UserId is "u1"; a label without "@" gives only the token.
                            if (willAddName.Contains("@"))
                            {
                                willAddName = willAddName.Replace("@", "");
                                SendMessage.Append("@");
                            }
                            var user = ((Selectuser)child).Tag as UserDataModel;
                            SendMessage.Append("${" + user.UserId + "} ");


                            //处理@全体成员
                            if (willAddName == "全体成员")
                            {
                                var allUser = new UserDataModel();
                                allUser.UserId = "all";
                                allUser.NickName = "全体成员";
                                allUser.AvatarUrl = "/Resources/allgroupusers.png";
                            }

                        }
                        else if (child is Image)
                        {
                            if (((Image)child).Tag != null)
                            {
                                string forstr = ((Image)child).Tag.ToString();
                                // Drops the first and last characters of the Tag, so "[ab]" gives
                                // "ab"; a Tag shorter than two characters throws.
                                string emj = forstr.Substring(1, forstr.Length - 2);
                                SendMessage.Append(emj);
                            }
                        }
                    }

                }
                // Every paragraph, the last one included, ends with CRLF in this variant.
                SendMessage.Append("\r\n");
            }
            return (SendMessage.ToString(), SendPaths);
        }

        /// <summary>
        /// Makes the same walk as above, but it also builds a display string that shows nicknames
        /// in place of tokens, and it returns attachments as GroupAttachModel entries instead of
        /// bare paths.
        /// </summary>
        public static (string, string, List<GroupAttachModel>) GetSendMessageFromRichTextBox2(FlowDocument ShowSendMessage)
        {
            List<GroupAttachModel> AllFiles = new List<GroupAttachModel>();
            StringBuilder SendMessage = new StringBuilder();
            StringBuilder TempShowMessage = new StringBuilder();

            foreach (Block block in ShowSendMessage.Blocks)
            {
                foreach (Inline item in ((Paragraph)block).Inlines)
                {
                    if (item is Run)
                    {
                        SendMessage.Append(((Run)item).Text);
                        TempShowMessage.Append(((Run)item).Text);
                    }
                    else if (item is InlineUIContainer)
                    {
                        var child = ((InlineUIContainer)item).Child;
                        if (child is AllDocs)
                        {
                            // Documents start as Transforming while images are Saved, so each path
                            // carries its file kind and state.
                            var fileModel = new GroupAttachModel
                            {
                                RealDisplayPath = ((AllDocs)child).docname.Tag.ToString(),
                                Status = FileStatus.Transforming,
                                Type = FileType.Doc
                            };

                            AllFiles.Add(fileModel);
                        }
                        else if (child is AllPics)
                        {
                            if (((AllPics)child).pic.Source is InteropBitmap)
                            {
                                var path = GlobalVariable.dataAddress + Guid.NewGuid().ToString() + ".png";
                                using (FileStream fs = new FileStream(path, FileMode.Create))
                                {
                                    PngBitmapEncoder e = new PngBitmapEncoder();
                                    BitmapFrame f = BitmapFrame.Create((BitmapSource)((AllPics)child).pic.Source);
                                    e.Frames.Add(f);
                                    e.Save(fs);
                                    fs.Close();

                                    var fileModel1 = new GroupAttachModel
                                    {
                                        RealDisplayPath = path,
                                        Status = FileStatus.Saved,
                                        Type = FileType.Image
                                    };
                                    AllFiles.Add(fileModel1);
                                }
                            }
                            else
                            {
                                var path1 = (((AllPics)child).pic.Source as BitmapImage).UriSource.LocalPath;
                                var fileModel2 = new GroupAttachModel
                                {
                                    RealDisplayPath = path1,
                                    Status = FileStatus.Saved,
                                    Type = FileType.Image
                                };
                                AllFiles.Add(fileModel2);
                            }
                        }
                        else if (child is Selectuser)
                        {
                            string willAddName = ((Selectuser)child).choosename.Content.ToString().Trim();
                            if (willAddName.Contains("@"))
                            {
                                willAddName = willAddName.Replace("@", "");
                                SendMessage.Append("@");
                                TempShowMessage.Append("@");
                            }
                            var user = ((Selectuser)child).Tag as UserDataModel;

                            SendMessage.Append("${" + user.UserId + "} ");
                            // The display text gets the nickname where SendMessage got the token,
                            // so "@Alice" shows as "@" plus the user's NickName.
                            TempShowMessage.Append(user.NickName);
                        }
                        else if (child is Image)
                        {
                            if (((Image)child).Tag != null)
                            {
                                string forstr = ((Image)child).Tag.ToString();
                                string emj = forstr.Substring(1, forstr.Length - 2);
                                SendMessage.Append(emj);
                                TempShowMessage.Append(emj);
                            }
                        }
                    }

                }
                SendMessage.Append("\r\n");
                TempShowMessage.Append("\r\n");
            }

            // Strips the CRLF added after the last paragraph, so paragraphs "hi" and "yo" give
            // "hi\r\nyo"; with no blocks the length is 0 and Remove throws
            // ArgumentOutOfRangeException.
            SendMessage.Remove(SendMessage.Length - 2, 2);
            TempShowMessage.Remove(TempShowMessage.Length - 2, 2);
            return (SendMessage.ToString(), TempShowMessage.ToString(), AllFiles);
        }

        public static async Task<MessageModel> SendMessageAsync(string groupId, string content, List<string> filePaths, string ToReplyMessageId = null)
        {
            ApiInterface api = MyServiceProvider.GetService<ApiInterface>();
            var message = new MessageCreateInModel();
            message.Attachs = new List<GroupAttachModel>();
            message.Content = content;
            message.GroupId = groupId;
            message.MessageType = MessageType.Normal;
            message.ToReplyMessageId = ToReplyMessageId;
            // Attachs stays the empty list when there are no files; otherwise the upload must
            // finish first so the created message carries the attachment models it returns.
            if (filePaths != null && filePaths.Count > 0)
            {

                LaunchPad.UIUtils.TipUIUtils.ShowAndAutoHide("正在上传文件...");
                message.Attachs = await api.UploadFiles(filePaths);
            }
            return await api.ProjectTalkMessageCreateAsync(message);
        }

        public static async Task<MessageModel> SendMessageAsync2(MessageModel model)
        {
            ApiInterface api = MyServiceProvider.GetService<ApiInterface>();
            var message = new MessageCreateInModel();
            message.Attachs = new List<GroupAttachModel>();
            message.Content = model.Content;
            message.GroupId = model.GroupId;
            message.MessageType = MessageType.Normal;
            message.ToReplyMessageId = model.ToReplyMessageId;
            // The temporary id goes to the create call along with the content, group and reply
            // target.
            message.MessageTempId = model.MessageTempId;
            // FileInfos must be non-null or Select throws; only each entry's RealDisplayPath is
            // uploaded, and Attachs is then taken from the upload result.
            var filePaths = model.FileInfos.Select(c => c.RealDisplayPath).ToList();
            if (filePaths != null && filePaths.Count > 0)
            {

                LaunchPad.UIUtils.TipUIUtils.ShowAndAutoHide("正在上传文件...");
                message.Attachs = await api.UploadFiles(filePaths);
            }
            return await api.ProjectTalkMessageCreateAsync(message);
        }

        /// <summary>
        /// 添加消息到list
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="chatMsg"></param>
        public static void AddMessageToList(MainUCViewModel viewModel, ChatMsg chatMsg, ChatMsg scrollToTargetMsg = null)
        {
            // The lock keeps the duplicate check and the add below from interleaving when several
            // threads add messages.
            lock (lockObj)
            {
                var list = viewModel.MessageList;
                // Display-only entries skip the duplicate check, so they are appended every time.
                if (chatMsg.AttachModel.MessageType == MessageType.OnlyDisplay)
                {
                    list.Add(chatMsg);
                    viewModel.OnChatListChanged(scrollToTargetMsg);
                    return;
                }

                // Other messages are matched by AttachModel.Id, and a second message with the same
                // Id is dropped without raising OnChatListChanged.
                var existMsg = list.FirstOrDefault(c => c.AttachModel.Id == chatMsg.AttachModel.Id);
                if (existMsg != null)
                {
                    return;
                }
                list.Add(chatMsg);
                viewModel.OnChatListChanged(scrollToTargetMsg);
            }

        }
        public static MessageModel GetTempMessageModel(string groupId, string content, List<string> filePaths, string ToReplyMessageId = null)
        {
            // FileInfos starts as an empty list, never null, which SendMessageAsync2 needs when it
            // selects paths.
            var message = new MessageModel();
            message.FileInfos = new List<GroupAttachModel>();
            message.Content = content;
            message.GroupId = groupId;
            message.MessageType = MessageType.Normal;
            message.ToReplyMessageId = ToReplyMessageId;
            if (filePaths != null && filePaths.Count > 0 && filePaths.Count != 1)
            {
                message.MessageType = MessageType.Normal;
                foreach (var path in filePaths)
                {
                    message.FileInfos.Add(new GroupAttachModel
                    {
                        RealDisplayPath = path,
                    });
                }
            }

            return message;
        }
        public static void SendMessage(ChatMsg chatMsg)
        {
        }


    }
}
