using LaunchPad.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// ForwardGroupList.xaml 的交互逻辑：选择转发到的讨论，DataContext 为 ForwardGroupListVM
    /// </summary>
    public partial class ForwardGroupList : Window
    {
        public ForwardGroupList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 搜索框改变时按名称查找讨论
        /// </summary>
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            (DataContext as ForwardGroupListVM)?.TextChangedCommand.Execute(null);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
