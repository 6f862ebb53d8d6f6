/*
 * Shows a project's invitation as a WeChat share QR code fetched through ApiInterface and a text
 * link made by EncryptUtils.AES from the project id. Two copy buttons put the link, or a freshly
 * fetched QR image, on the clipboard, show a self-closing tip and then close the window; dragging
 * the grid moves the window.
 */
using LaunchPad.Interface;
using LaunchPad.Service;
using LaunchPad.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// InvitationInfo.xaml 的交互逻辑
    /// </summary>
    public partial class InvitationInfo : Window
    {
        /// <summary>
        /// Kept so that Button_Click_2 can fetch the QR code again for the same project.
        /// </summary>
        public string Projectid;
        public InvitationInfo(string projectid)
        {
            InitializeComponent();
            Projectid = projectid;
            // Must be resolved before the QR fetch on the next line, which calls through it.
            Interface = MyServiceProvider.GetService<ApiInterface>();
            AppletsPic.Source = Interface.GetWechatShareQrcode(projectid);
            Link.Text = EncryptUtils.AES(projectid);
        }

        public ApiInterface Interface { get; set; }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(Link.Text);
            Tip tip = new Tip("讨论邀请已复制到剪贴板");
            tip.ShowAndAutoClose();
            Close();
        }
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Fetches the QR code again rather than reusing the displayed one.
            Clipboard.SetImage(Interface.GetWechatShareQrcode(Projectid));
            Tip tip = new Tip("复制成功，快去转发吧");
            tip.ShowAndAutoClose();
            Close();
        }
    }
}
