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
        public BitmapImage bi = null;
        public ShareCode(string projectid)
        {
            InitializeComponent();
            bi = MyServiceProvider.GetService<ApiInterface>().GetWechatShareQrcode(projectid);
            AppletsPic.Source = bi;
        }

        /// <summary>
        /// Copies whatever image bi holds at click time to the clipboard.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetImage(bi);
            MessageBox.Show("复制成功，快去转发吧");
        }
    }
}
