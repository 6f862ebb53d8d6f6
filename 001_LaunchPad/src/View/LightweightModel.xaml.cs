/*
 * Browser window that opens at the given url under the given title; its button points the same
 * browser at a fixed address.
 */
using System.Windows;

namespace LaunchPad.View
{
    /// <summary>
    /// LightweightModel.xaml 的交互逻辑
    /// </summary>
    public partial class LightweightModel : Window
    {
        public LightweightModel(string url, string title)
        {
            InitializeComponent();
            wbrReport.Address = url;
            Title = title;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            wbrReport.Address = "https://www.baidu.com/";
        }
    }
}
