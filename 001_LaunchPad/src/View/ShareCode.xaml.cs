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
        /// Set by the caller before the copy button is pressed; the constructor never assigns it.
        /// </summary>
        public BitmapImage bi = null;
        public ShareCode(string projectid)
        {
            InitializeComponent();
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
