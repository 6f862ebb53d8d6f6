using LaunchPad.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// GroupUsersList.xaml 的交互逻辑：成员列表，DataContext 为 GroupUsersListVM
    /// </summary>
    public partial class GroupUsersList : Window
    {
        public GroupUsersList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 搜索框改变时按昵称查找成员
        /// </summary>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as GroupUsersListVM)?.SearchTextChangedCommand.Execute(null);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
