/*
 * Confirmation window that lists the names of the members to delete and reports the choice through
 * DialogResult; Button_Click sets it to true, Button_Click_1 to false, and both close the window.
 */
using LaunchPad.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// DeleteUser.xaml 的交互逻辑
    /// </summary>
    public partial class DeleteUser : Window
    {
        public DeleteUser(BindingList<WechatUserInfo> wechatUserInfos)
        {
            InitializeComponent();
            tools.Text = "确认删除群成员:";
            foreach (var item in wechatUserInfos)
            {
                tools.Text += item.WechatUserName + ",";
            }
            // Replaces the final comma with "?", e.g. "A,B," becomes "A,B?"; with an empty list it
            // replaces the prompt's trailing colon instead.
            tools.Text = tools.Text.Substring(0, tools.Text.Length - 1) + "?";
        }

        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the borderless area drag the window, since DragMove needs the left button held
            // down.
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
