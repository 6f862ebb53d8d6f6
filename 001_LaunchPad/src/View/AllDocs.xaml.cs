using LaunchPad.DataModel;
using LaunchPad.UIUtils;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// AllDocs.xaml 的交互逻辑：文件卡片（输入框中待发送的文件，或消息中的文件）
    /// </summary>
    public partial class AllDocs : UserControl
    {
        /// <summary>
        /// 消息中的附件；输入框中的文件为 null，本地路径在 docname.Tag
        /// </summary>
        public GroupAttachModel attachModel;

        public AllDocs()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击消息中的文件时打开
        /// </summary>
        private void AllDocs_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (attachModel != null)
            {
                ViewUtils.ViewFile(attachModel);
            }
        }
    }
}
