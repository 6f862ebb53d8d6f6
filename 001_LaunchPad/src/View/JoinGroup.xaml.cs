using System.Windows;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// JoinGroup.xaml 的交互逻辑：输入邀请码加入讨论
    /// </summary>
    public partial class JoinGroup : Window
    {
        public JoinGroup()
        {
            InitializeComponent();
            Guidtextbox.Focus();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
