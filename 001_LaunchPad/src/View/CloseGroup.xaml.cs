using System.Windows;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// CloseGroup.xaml 的交互逻辑：确认关闭讨论
    /// </summary>
    public partial class CloseGroup : Window
    {
        public CloseGroup()
        {
            InitializeComponent();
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
