/*
 * A WPF user control that shows a replied-to message. Setting MeDocumentX runs a change callback,
 * which puts the creator's nickname in a label and appends the message's text, with emoji parsing,
 * to a rich text box. It then awaits a tile for each attached file and appends those tiles too.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using LaunchPad.DataModel;
using LaunchPad.UIUtils;

namespace LaunchPad.UIUtils {
    /// <summary>
    /// MessageReplyParserGrid.xaml 的交互逻辑
    /// </summary>
    public partial class MessageReplyParserGrid : System.Windows.Controls.UserControl {
        private static Utilities.EmjUtils emjUtils;

        public MessageReplyParserGrid() {
            InitializeComponent();
        }

        public MessageModel MeDocumentX {
            get { return (MessageModel) GetValue(MeDocumentProperty); }
            set { SetValue(MeDocumentProperty, value); }
        }

        public bool IsReplyMessage { get; set; }


        /// <summary>
        /// This is async void, so the property setter returns before the file tiles are added. The
        /// tiles still arrive in file order, because each await finishes before the next file
        /// starts.
        /// </summary>
        private static async void OnMeDocumentXChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var replyGrid = d as MessageReplyParserGrid;
            var message = replyGrid.MeDocumentX;
            var richTextBox = replyGrid.ContentMessageTextBox;
            replyGrid.UserName.Content = message.Creator.NickName + " : ";
            //普通文本消息
            if (!string.IsNullOrWhiteSpace(message.Content))
                MessageParserGrid.FlDoctoEmoji(message.Content, richTextBox.Document, new Paragraph(), 25);

            foreach (var file in message.FileInfos) {
                var docTile = await MessageParserGrid.GetAlldoc(file);
                var blockUiContainer = new BlockUIContainer(docTile);
                richTextBox.Document.Blocks.Add(blockUiContainer);
                // The width is fixed at 275 only when the message has at least one file.
                richTextBox.Width = 275.0;
            }
        }

        /// <summary>
        /// The default value is null. The callback runs only when a new value differs from the old
        /// one.
        /// </summary>
        public static readonly DependencyProperty MeDocumentProperty =
            DependencyProperty.Register("MeDocumentX", typeof(MessageModel), typeof(MessageReplyParserGrid),
                new FrameworkPropertyMetadata(null, OnMeDocumentXChanged));
    }
}
