/*
 * Renders one chat message model as a WPF control and handles its context-menu actions. Setting
 * MeDocumentX runs the static change callback, which sorts the message in a fixed order:
 * display-only, then audio, then text only, then a single file, and otherwise text plus files. It
 * fills the matching part of the XAML layout and records the choice in MessageRenderType. The
 * copy, reply, edit, forward and delete handlers later switch on that recorded type, and each
 * first requires the message to have an Id. Static fields (emjUtils, mainUC, username) are shared
 * by every instance, and mainUC must be assigned before a mention can be inserted.
 */
namespace LaunchPad.UIUtils
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using LaunchPad.DataModel;
    using LaunchPad.Model;
    using LaunchPad.Service;
    using LaunchPad.Utilities;
    using LaunchPad.View;
    using LaunchPad.ViewModel;

    using WpfAnimatedGif;

    using Image = System.Windows.Controls.Image;
    using ListBox = System.Windows.Controls.ListBox;
    using Popup = System.Windows.Controls.Primitives.Popup;
    using RichTextBox = System.Windows.Controls.RichTextBox;

    /// <summary>
    /// MessageParserGrid.xaml 的交互逻辑
    /// </summary>
    public partial class MessageParserGrid : UserControl
    {
        /// <summary>
        /// Registered under the name "MeDocumentX" with a null default. Every new value runs
        /// OnMeDocumentXChanged, so a bound message is rendered as soon as it is assigned.
        /// </summary>
        public static readonly DependencyProperty MeDocumentProperty =
            DependencyProperty.Register(
                nameof(MeDocumentX),
                typeof(MessageModel),
                typeof(MessageParserGrid),
                new FrameworkPropertyMetadata(null, OnMeDocumentXChanged));

        /// <summary>
        /// Static, so each new instance overwrites it in the constructor. It is shared by
        /// FlDoctoEmoji, which can run for any instance.
        /// </summary>
        private static EmjUtils emjUtils;

        /// <summary>
        /// Host control whose rtb and WriteToGroup are used by SelectOneUser. It must be set before
        /// a mention is picked.
        /// </summary>
        public static MainUC mainUC;

        /// <summary>
        /// Nickname of the user last targeted by ButtonRight_Click. It is shared by all instances
        /// and read back by SelectOneUser to build the mention text.
        /// </summary>
        public static string username;

        /// <summary>
        /// Set once by the change callback. It decides what the copy, reply and edit handlers do,
        /// and it stays Unknow if rendering stops early, for example on a message with no Creator.
        /// </summary>
        public RenderMessageType MessageRenderType = RenderMessageType.Unknow;

        public MessageModel MeDocumentX
        {
            get => (MessageModel)this.GetValue(MeDocumentProperty);

            set => this.SetValue(MeDocumentProperty, value);
        }

        /// <summary>
        /// The emoji service is fetched before InitializeComponent, so it is ready before any
        /// XAML-bound message can trigger rendering.
        /// </summary>
        public MessageParserGrid()
        {
            emjUtils = MyServiceProvider.GetService<EmjUtils>();
            InitializeComponent();
            // Starts with no selection so that the first pick in the mention list raises
            // SelectionChanged.
            this.userBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Static dependency-property callback: it works on the instance passed as d. It is async
        /// void, so the awaited image loads let the control show partially filled until they
        /// finish.
        /// </summary>
        private static async void OnMeDocumentXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (d is MessageParserGrid parser == false)
                {
                    return;
                }

                var info = parser.MeDocumentX;

                if (info == null)
                {
                    return;
                }

                // Display-only entries (render type Time) show just the content in OtherInfoLable.
                // Detaching MouseEnter keeps the hover timestamp from appearing, and the control
                // takes the label's height.
                if (IsOnlyDisplay(info))
                {
                    parser.OtherInfoGrid.Visibility = Visibility.Visible;
                    parser.MessageGrid.Visibility = Visibility.Collapsed;

                    parser.CopyMenu.Visibility = Visibility.Hidden;
                    parser.ReplyMenu.Visibility = Visibility.Hidden;

                    parser.OtherInfoLable.Visibility = Visibility.Visible;
                    parser.OtherInfoLable.Content = info.Content;

                    parser.MouseEnter -= parser.UserControl_MouseEnter;
                    parser.MessageRenderType = RenderMessageType.Time;
                    parser.Height = parser.OtherInfoLable.Height;
                    return;
                }

                // Without a creator there is no avatar or name to show, so the message body is not
                // rendered at all.
                if (info.Creator == null)
                {
                    return;
                }

                parser.UserImage.Source = await MyBitmapUtils.GetUserImageAsync(info.Creator.AvatarUrl);
                parser.UserName.Content = info.Creator.NickName;
                parser.ChatTimeLable.Content = info.CreationTime.ToString("yyyy年MM月dd日 HH:mm");

                if (info.ReplyMessage != null)
                {
                    MessageReplyParserGrid mp = new MessageReplyParserGrid();
                    mp.MeDocumentX = info.ReplyMessage;
                    parser.ReplyMessageContentBorder.Child = mp;
                }

                if (info.ReplyCount > 0)
                {
                    parser.ReplyCountImage.Visibility = Visibility.Visible;
                    parser.ReplyCountLable.Content = info.ReplyCount;
                }

                // Edit is offered on the current user's own messages. Delete is offered only if
                // the message is at most 2 minutes old at render time; DeleteMenu_Click checks the
                // age again at click time.
                if (info.Creator != null && info.Creator.UserId == UserLogined.UserID)
                {
                    parser.EditMenu.Visibility = Visibility.Visible;
                    if (DateTime.Now.Subtract(info.CreationTime).TotalMinutes <= 2)
                    {
                        parser.DeleteMenu.Visibility = Visibility.Visible;
                    }
                }

                // Audio is tested first, so a message whose first attachment is audio renders as
                // audio whatever its other attachments or text.
                if (IsAudio(info))
                {
                    parser.CopyMenu.Visibility = Visibility.Hidden;
                    parser.ReplyMenu.Visibility = Visibility.Hidden;
                    parser.MessageRenderType = RenderMessageType.Audio;
                    var file = info.FileInfos[0];
                    if (file.Type == FileType.Audio)
                    {
                        AllAudio audioView = new AllAudio();
                        audioView.Visibility = Visibility.Visible;
                        audioView.audiotext.Text = info.Content;
                        audioView.audiolength.Text = file.AudioDuration.ToString() + "''";
                        audioView.Tag = file;
                        parser.AudioGrid.Children.Add(audioView);
                        // Audio messages have copy and reply hidden. When delete is not offered
                        // either, the whole context menu is removed.
                        if (parser.DeleteMenu.Visibility != Visibility.Visible)
                        {
                            parser.MessageGrid.ContextMenu = null;
                        }
                    }
                }
                else if (IsSingleText(info))
                {
                    // single text
                    parser.MessageRenderType = RenderMessageType.Text;
                    var rtb = parser.ContentMessageTextBox;
                    rtb.Visibility = Visibility.Visible;

                    rtb.Document = new FlowDocument();
                    FlDoctoEmoji(info.Content, rtb.Document, new Paragraph(), 25);
                    // Width is the measured text width plus 25, plus 25 more for each emoji image.
                    // Example: text measuring 80 with two emoji gives 80 + 25 + 25 + 25 = 155.
                    var size = MeasureString(info.Content, rtb);
                    rtb.Width = size.Width + 25;
                    foreach (Block block in rtb.Document.Blocks)
                    {
                        if (block is Paragraph)
                        {
                            foreach (Inline inline in ((Paragraph)block).Inlines)
                            {
                                if (inline is InlineUIContainer)
                                {
                                    rtb.Width += 25;
                                }
                            }
                        }
                    }
                }
                else if (IsSingleFile(info))
                {
                    // single file
                    parser.TranglePath.Visibility = Visibility.Collapsed;
                    var file = info.FileInfos[0];

                    parser.SingleImage.Tag = file;
                    if (file.Type == FileType.Image)
                    {
                        #region 图片显示逻辑 
                        parser.SingleImage.Source = await MyBitmapUtils.GetAsync(file.RealDisplayPath, file.Thumbnails);
                        parser.SingleImage.Width = 150;
                        parser.MessageRenderType = RenderMessageType.SingleImageFile;
                        #endregion
                    }
                    else
                    {
                        #region 文件显示逻辑
                        parser.CopyMenu.Visibility = Visibility.Hidden;
                        parser.SingleImage.Width = 150;
                        // Any earlier animated source is cleared first, so only files still
                        // converting get the animated placeholder.
                        ImageBehavior.SetAnimatedSource(parser.SingleImage, null);
                        if (file.Status == FileStatus.Transforming || file.Status == FileStatus.None)
                        {
                            ImageBehavior.SetAnimatedSource(parser.SingleImage, MyBitmapUtils.DefaultTransformingBitmap);
                        }
                        else if (file.Status == FileStatus.TransformSuccess)
                        {
                            parser.SingleImage.Source = await MyBitmapUtils.GetAsync(file.RealDisplayPath, file.Thumbnails);
                        }
                        else
                        {
                            parser.SingleImage.Source = MyBitmapUtils.GetFileDefaultBitmap(file.RealDisplayPath);
                        }

                        parser.FileNameLable.Content = file.Name;
                        parser.FileNameLable.Visibility = Visibility.Visible;
                        // Every non-image single file is tagged SinglePdfFile, except Bim files,
                        // which become SingleDwgFile. Reply treats both types the same way.
                        parser.MessageRenderType = RenderMessageType.SinglePdfFile;
                        if (file.Type == FileType.Bim)
                        {
                            parser.MessageRenderType = RenderMessageType.SingleDwgFile;
                        }

                        #endregion
                    }
                }
                else
                {
                    // more message
                    var rtb = parser.ContentMessageTextBox;
                    rtb.Visibility = Visibility.Visible;
                    rtb.Document = new FlowDocument();
                    // add message
                    if (!string.IsNullOrWhiteSpace(info.Content))
                    {
                        FlDoctoEmoji(info.Content, rtb.Document, new Paragraph(), 25);
                        parser.MessageRenderType = RenderMessageType.TextAndFile;
                    }
                    else
                    {
                        parser.MessageRenderType = RenderMessageType.MutilFile;
                    }

                    // add files
                    foreach (var file in info.FileInfos)
                    {
                        // Each preview is awaited in turn, so the blocks keep the order of
                        // FileInfos.
                        var container = new BlockUIContainer(await GetAlldoc(file));
                        rtb.Document.Blocks.Add(container);
                    }

                    // A fixed width is used instead of a measured one because the document holds
                    // file preview blocks.
                    rtb.Width = 275;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True only for MessageType.OnlyDisplay. It returns false on null.
        /// </summary>
        private static bool IsOnlyDisplay(MessageModel info)
        {
            if (info == null)
            {
                return false;
            }

            if (info.MessageType == MessageType.OnlyDisplay)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Looks only at the first attachment's type. It returns false on null or empty FileInfos.
        /// </summary>
        private static bool IsAudio(MessageModel info)
        {
            if (info == null || info.FileInfos == null || info.FileInfos.Count == 0)
            {
                return false;
            }

            if (info.FileInfos[0].Type == FileType.Audio)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True for exactly one attachment with blank or whitespace content, so a file sent with
        /// text falls through to the multi-file branch.
        /// </summary>
        private static bool IsSingleFile(MessageModel info)
        {
            if (info == null || info.FileInfos == null)
            {
                return false;
            }

            if (info.FileInfos.Count == 1 && string.IsNullOrWhiteSpace(info.Content))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when there are no attachments, whether FileInfos is null or empty. Content is not
        /// checked, so blank text still renders here.
        /// </summary>
        private static bool IsSingleText(MessageModel info)
        {
            if (info == null)
            {
                return false;
            }

            if (info.FileInfos == null)
            {
                return true;
            }

            if (info.FileInfos.Count > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one attachment preview. The type checks come first: images load their thumbnail
        /// and Unknown files get the loading bitmap. Other files are then chosen by conversion
        /// status, and any remaining status gets a default bitmap picked from the file name.
        /// </summary>
        public static async Task<AllDocs> GetAlldoc(GroupAttachModel item)
        {
            AllDocs alldoc = new AllDocs();
            alldoc.attachModel = item;
            alldoc.docname.Text = item.Name;

            if (item.Type == FileType.Image)
            {
                alldoc.pic.Source = await MyBitmapUtils.GetAsync(item.RealDisplayPath, item.Thumbnails);
            }
            else if (item.Type == FileType.Unknown)
            {
                alldoc.pic.Source = MyBitmapUtils.DefaultLoadBitmap;
            }
            else if (item.Status == FileStatus.Transforming || item.Status == FileStatus.None)
            {
                alldoc.doctran.Text = "转档中";
                alldoc.pic.Source = MyBitmapUtils.DefaultTransformingBitmap;
            }
            else if (item.Status == FileStatus.TransformSuccess)
            {
                alldoc.doctran.Text = "转档完成";
                alldoc.pic.Source = await MyBitmapUtils.GetAsync(item.RealDisplayPath, item.Thumbnails);
            }
            else
            {
                alldoc.pic.Source = MyBitmapUtils.GetFileDefaultBitmap(item.Name);
            }

            return alldoc;
        }

        /// <summary>
        /// Appends str to fld as a single paragraph. Each two-character window that emjUtils maps
        /// to a bitmap becomes an emoji image of emjiosize square, and the remaining characters are
        /// grouped into Runs.
        /// </summary>
        public static void FlDoctoEmoji(string str, FlowDocument fld, Paragraph par, int emjiosize)
        {
            try
            {
                if (str == null)
                {
                    return;
                }

                if (str.Length < 1)
                {
                    return;
                }

                // The placeholder is replaced before the length checks, so the emoji windows are
                // computed on the displayed text.
                str = str.Replace("@${all}", "@全体成员");

                // A single character cannot form a two-character window, so it goes straight into
                // a Run.
                if (str.Length == 1)
                {
                    par.Inlines.Add(new Run(str));
                    fld.Blocks.Add(par);
                    return;
                }

                var tempstring = new System.Collections.Generic.List<char>();

                var index = 0;
                // Trace with P1P2 as an emoji pair in "x\nP1P2y": 'x' and '\n' are buffered. The
                // pair matches at index 2, the '\n' is dropped, and "x" is flushed before the
                // image. Index moves to 3 and the loop ends at 4, leaving 'y' for the check after
                // the loop.
                for (; index < str.Length - 1; index++)
                {
                    var pair = str.Substring(index, 2);
                    System.Windows.Media.Imaging.BitmapImage bitmap = emjUtils.GetImage(pair);
                    if (bitmap != null)
                    {
                        // Skips the pair's second character so it is not read again as the start
                        // of the next window.
                        index++;

                        // 去掉最后字头换行
                        if (tempstring.Count > 0)
                        {
                            if (tempstring[tempstring.Count - 1] == '\n')
                            {
                                tempstring.RemoveAt(tempstring.Count - 1);
                            }
                        }

                        // 完成字段 放进段落
                        if (tempstring.Count != 0)
                        {
                            par.Inlines.Add(new Run(new string(tempstring.ToArray())));
                            tempstring.Clear();
                        }

                        var img = new Image();
                        img.Source = bitmap;
                        img.Width = emjiosize;
                        img.Height = emjiosize;
                        par.Inlines.Add(new InlineUIContainer(img));

                        // 判断下是否是表情后紧跟着换行
                        if (index + 1 < str.Length)
                        {
                            // A newline directly after an emoji is consumed, so no empty line
                            // follows the image.
                            if (str[index + 1] == '\n')
                            {
                                index++;
                            }
                        }
                    }
                    else
                    {
                        tempstring.Add(str[index]);
                    }
                }

                // No window starts on the last character, so when the loop stops on it, it is
                // added here: "好的👍!" keeps its "!", and "ab" keeps its "b".
                if (index == str.Length - 1)
                {
                    tempstring.Add(str[index]);
                }

                if (tempstring.Count != 0)
                {
                    par.Inlines.Add(new Run(new string(tempstring.ToArray())));
                }

                fld.Blocks.Add(par);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Measures the text in the box's font at the box's DPI, from PixelsPerDip. Blank text
        /// returns a fixed 10 by 10 size.
        /// </summary>
        private static Size MeasureString(string candidate, RichTextBox rtb)
        {
            if (string.IsNullOrWhiteSpace(candidate))
            {
                return new System.Windows.Size(10, 10);
            }

            var dp = VisualTreeHelper.GetDpi(rtb);
            var pxPerDip = dp.PixelsPerDip;
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(rtb.FontFamily, rtb.FontStyle, rtb.FontWeight, rtb.FontStretch),
                rtb.FontSize,
                Brushes.Black,
                pxPerDip);

            return new Size(formattedText.Width, formattedText.Height);
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ChatTimeLable.Visibility = Visibility.Visible;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ChatTimeLable.Visibility =Visibility.Hidden;
        }

        /// <summary>
        /// The image's Tag holds the GroupAttachModel assigned during rendering.
        /// </summary>
        private void SingleImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ViewUtils.ViewFile((sender as Image).Tag as GroupAttachModel);
        }

        private void CopyMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckMessageHasSend())
            {
                return;
            }

            // Only text, single-image and text-with-file messages can be copied. For text with
            // files, only the text is copied. Other types do nothing.
            switch (MessageRenderType)
            {
                case RenderMessageType.Text:
                    CopyUtils.CopyText(MeDocumentX.Content);
                    break;
                case RenderMessageType.SingleImageFile:
                    CopyUtils.CopyIamge(SingleImage.Source as BitmapImage);
                    break;
                case RenderMessageType.TextAndFile:
                    CopyUtils.CopyText(MeDocumentX.Content);
                    break;
            }
        }

        private void ReplyMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckMessageHasSend())
            {
                return;
            }

            // Audio, Unknow and Time have no reply action. Every file-bearing type, including text
            // with files, goes to ReplyFile.
            switch (MessageRenderType)
            {
                case RenderMessageType.Text:
                    ReplyUtils.ReplyText(MeDocumentX);
                    break;
                case RenderMessageType.SingleImageFile:
                    ReplyUtils.ReplyImage(MeDocumentX);
                    break;
                case RenderMessageType.SinglePdfFile:
                    ReplyUtils.ReplyFile(MeDocumentX);
                    break;
                case RenderMessageType.SingleDwgFile:
                    ReplyUtils.ReplyFile(MeDocumentX);
                    break;
                case RenderMessageType.MutilFile:
                    ReplyUtils.ReplyFile(MeDocumentX);
                    break;
                case RenderMessageType.TextAndFile:
                    ReplyUtils.ReplyFile(MeDocumentX);
                    break;
            }
        }

        private void EditMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckMessageHasSend())
            {
                return;
            }

            // Only messages with text can be edited. The edited text is sent with the message's Id
            // under the logged-in project's ProjectId as the group.
            if (this.MessageRenderType == RenderMessageType.Text || this.MessageRenderType == RenderMessageType.TextAndFile)
            {
                var win = new MessageEdit(this.MeDocumentX.Content);
                var isSend = win.ShowDialog();
                if (isSend == true)
                {
                    MessageEditInModel messageEdit = new MessageEditInModel
                    {
                        GroupId = UserLogined.ProjectId,
                        MessageType = MessageType.Normal,
                        Content = win.Editmes.Text,
                        Id = this.MeDocumentX.Id
                    };
                    MyServiceProvider.GetService<Interface.ApiInterface>().ProjectTalkMessageEdit(messageEdit);
                }
            }
        }

        /// <summary>
        /// 转发：选择讨论后把这条消息的内容和附件发到每个选中的讨论
        /// </summary>
        private async void ForwardMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckMessageHasSend())
            {
                return;
            }

            // The group choices come from ReplyUtils.mainUCVM.Contact_latest, so that view model
            // must already be set.
            var window = new ForwardGroupList();
            var vm = new ForwardGroupListVM(ReplyUtils.mainUCVM.Contact_latest);
            vm.MainWindow = window;
            window.DataContext = vm;
            if (window.ShowDialog() == true)
            {
                var api = MyServiceProvider.GetService<Interface.ApiInterface>();
                // One create request is sent per chosen group, one after another, each reusing
                // this message's content and attachment list.
                foreach (var group in vm.ForwardGroups)
                {
                    await api.ProjectTalkMessageCreateAsync(new MessageCreateInModel
                    {
                        GroupId = group.GroupId,
                        Content = this.MeDocumentX.Content,
                        MessageType = MessageType.Normal,
                        Attachs = this.MeDocumentX.FileInfos
                    });
                }
            }
        }

        private void DeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            if (!this.CheckMessageHasSend())
            {
                return;
            }

            // Rechecks the 2-minute limit at click time, because the menu may have been shown
            // earlier.
            if (MainUCViewModel.MinDiff(this.MeDocumentX.CreationTime, DateTime.Now) <= 2)
            {
                // 删除调用service
                MyServiceProvider.GetService<Interface.ApiInterface>().DeleteMessage(MeDocumentX.Id);
            }
            else
            {
                var tip = new Tip("超过2分钟不能删除哦");
                tip.ShowAndAutoClose();
            }
        }

        /// <summary>
        /// A blank Id means the message has no server Id yet, so the menu actions are refused.
        /// </summary>
        private bool CheckMessageHasSend()
        {
            if (string.IsNullOrWhiteSpace(this.MeDocumentX.Id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets the selection before replacing ItemsSource so that picking the single entry
        /// raises SelectionChanged. Handled stops the click from routing further.
        /// </summary>
        private void ButtonRight_Click(object sender, MouseButtonEventArgs e)
        {
            this.userBox.SelectedIndex = -1;
            e.Handled = true;
            var item = (sender as Image).DataContext as ChatMsg;
            var creator = item.AttachModel.Creator;
            var list = new System.Collections.Generic.List<UserDataModel>();
            list.Add(new UserDataModel() { NickName = "@" + creator.NickName, UserId = creator.UserId });
            // The bare nickname is saved because SelectOneUser adds its own "@" prefix.
            username = creator.NickName;
            this.userBox.ItemsSource = list;
            this.userPop.IsOpen = true;
            this.Focus();
        }

        private void SelectOneUser(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                mainUC.rtb.Focus();
                // Returns early on the SelectionChanged that ButtonRight_Click triggers when it
                // resets the index to -1.
                if (this.userBox.SelectedIndex == -1)
                {
                    return;
                }

                // 将选中的@  username插入到当前的光标
                var mention = new Selectuser();
                var oneItem = (UserDataModel)this.userBox.SelectedItem;
                mention.choosename.Content = "@" + username + " ";
                mention.Tag = oneItem;
                mainUC.WriteToGroup.Visibility = Visibility.Hidden;
                // Inserts the mention chip at the start of the host box's selection and moves the
                // caret just after it.
                var inlineItem = new InlineUIContainer(mention, mainUC.rtb.Selection.Start);
                mainUC.rtb.CaretPosition = inlineItem.ElementEnd;
                mainUC.rtb.Focus();
                userPop.IsOpen = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Recorded in MessageRenderType. Time marks display-only entries, and Unknow is the value
        /// before rendering or when rendering stops early.
        /// </summary>
        public enum RenderMessageType
        {
            Text = 0,
            SingleImageFile = 1,
            SinglePdfFile = 2,
            SingleDwgFile = 3,
            Audio = 4,
            MutilFile = 5,
            TextAndFile = 6,
            Unknow = 7,
            Time = 8,
        }
    }
}
