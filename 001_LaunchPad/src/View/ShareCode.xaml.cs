using LaunchPad.Interface;
using LaunchPad.Service;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace LaunchPad.View
{
    /// <summary>
    /// ShareCode.xaml 的交互逻辑
    /// </summary>
    public partial class ShareCode : Window
    {
        /// <summary>
        /// The group's invitation QR code, shown and copied.
        /// </summary>
        public BitmapImage qrCodeImage = null;
        public ShareCode(string projectid)
        {
            InitializeComponent();
            qrCodeImage = MyServiceProvider.GetService<ApiInterface>().GetWechatShareQrcode(projectid);
            AppletsPic.Source = qrCodeImage;
        }

        /// <summary>
        /// Copies whatever image qrCodeImage holds at click time to the clipboard.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetImage(qrCodeImage);
            MessageBox.Show("复制成功，快去转发吧");
        }
    }
}
