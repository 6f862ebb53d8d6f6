using LaunchPad.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// DeleteUserList.xaml 的交互逻辑：选择要删除的成员，DataContext 为 DeleteUserListVM
    /// </summary>
    public partial class DeleteUserList : Window
    {
        public DeleteUserList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 搜索框改变时按昵称查找成员
        /// </summary>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as DeleteUserListVM)?.TextChangedCommand.Execute(null);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
