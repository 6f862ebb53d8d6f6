using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// AllPics.xaml 的交互逻辑：输入框中待发送的图片
    /// </summary>
    public partial class AllPics : UserControl
    {
        public AllPics()
        {
            InitializeComponent();
        }
    }
}
