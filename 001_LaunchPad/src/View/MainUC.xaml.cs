using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.UIUtils;
using LaunchPad.Utilities;
using LaunchPad.ViewModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace LaunchPad.View
{
    /// <summary>
    /// MainUC.xaml 的交互逻辑：主窗口，DataContext 为 MainUCViewModel
    /// </summary>
    public partial class MainUC : Window
    {
        private readonly MainUCViewModel viewModel;

        public MainUC()
        {
            InitializeComponent();

            MessageParserGrid.mainUC = this;
            ViewUtils.MainWindow = this;
            ReplyUtils.quote = quote;
            ReplyUtils.quotetxt = quotetxt;

            viewModel = new MainUCViewModel(rtb, quotetxt);
            viewModel.MainWindow = this;
            viewModel.OnChatListChanged = OnChatListChanged;
            viewModel.OnGroupListChanged = group =>
            {
                if (ContactList.SelectedItem != null)
                {
                    ContactList.ScrollIntoView(ContactList.SelectedItem);
                }
            };
            ReplyUtils.mainUCVM = viewModel;
            rtb.Document = viewModel.ShowSendMessage;
            DataContext = viewModel;

            var emojiListVM = new EmojiListVM(emojiList.AllEmoji);
            emojiListVM.Close = Emoji_Close;
            emojiList.DataContext = emojiListVM;
            moreTools.Close += MoreTools_Close;
            Closed += (sender, e) => Application.Current.Shutdown();
        }

        #region 消息列表
        /// <summary>
        /// 消息列表改变：null 时滚动到最后，否则保持该消息可见
        /// </summary>
        private void OnChatListChanged(ChatMsg message)
        {
            if (MessageListBox.Items.Count == 0)
            {
                return;
            }
            MessageListBox.ScrollIntoView(message ?? MessageListBox.Items[MessageListBox.Items.Count - 1]);
        }

        /// <summary>
        /// 滚动到顶部时加载更早的消息
        /// </summary>
        private void MessageList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange < 0 && e.VerticalOffset == 0 && viewModel.MessageList.Count > 0)
            {
                viewModel.LoadHistoryMessage();
            }
        }
        #endregion

        #region 讨论列表
        private void ChatSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel?.TextChangedCommand.Execute(null);
        }

        private void AllGroups_Checked(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.LoadAllGroupList();
            }
        }

        private void SelfGroups_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.LoadSelfGroupList();
        }

        private void ParticipateGroups_Checked(object sender, RoutedEventArgs e)
        {
            viewModel.LoadParticipateGroupList();
        }

        private void MemberSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel?.SearchTextChangedCommand.Execute(null);
        }
        #endregion

        #region 输入框
        /// <summary>
        /// 输入框有内容时隐藏“写入到”提示
        /// </summary>
        private void Rtb_TextChanged(object sender, TextChangedEventArgs e)
        {
            // 只有一个空段落时内容长度为 2
            bool isEmpty = rtb.Document.ContentStart.GetOffsetToPosition(rtb.Document.ContentEnd) <= 2;
            WriteToGroup.Visibility = isEmpty ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// 在光标处插入一个元素
        /// </summary>
        private void Insert(UIElement element)
        {
            var container = new InlineUIContainer(element, rtb.Selection.Start);
            rtb.CaretPosition = container.ElementEnd;
            rtb.Focus();
        }

        /// <summary>
        /// 选中表情：插入表情图片，Tag 为 [代码]
        /// </summary>
        private void Emoji_Close(object sender, EventArgs e)
        {
            if (!(sender is EmojiInfo emoji))
            {
                return;
            }
            viewModel.Emoji_Popup = false;
            var image = new Image
            {
                Source = MyServiceProvider.GetService<EmjUtils>().GetImage(emoji.Code),
                Tag = "[" + emoji.Code + "]",
                Width = 20,
                Height = 20
            };
            Insert(image);
        }

        /// <summary>
        /// 更多工具选好文件：图片插入为 AllPics，文件和图纸插入为 AllDocs
        /// </summary>
        private void MoreTools_Close(object sender, EventArgs e)
        {
            viewModel.Moretools_Popup = false;
            var tools = (MoreTools)sender;
            var paths = tools.ispic ? tools.ImagePaths : tools.isdoc ? tools.DocPaths : tools.DwgPaths;
            foreach (string path in paths)
            {
                if (tools.ispic)
                {
                    var pic = new AllPics();
                    pic.pic.Source = new BitmapImage(new Uri(path));
                    pic.docname.Text = Path.GetFileName(path);
                    Insert(pic);
                }
                else
                {
                    var doc = new AllDocs();
                    doc.docname.Text = Path.GetFileName(path);
                    doc.docname.Tag = path;
                    doc.pic.Source = MyBitmapUtils.GetFileDefaultBitmap(path);
                    Insert(doc);
                }
            }
        }
        #endregion
    }
}
