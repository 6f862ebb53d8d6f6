/*
 * Code-behind for the emoji list; after any pick the list box is left with no item selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// EmojiList.xaml 的交互逻辑
    /// </summary>
    public partial class EmojiList : UserControl
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public EmojiList()
        {
            InitializeComponent();
        }

        private void AllEmoji_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            // Clearing the selection lets the same emoji be picked again; the SelectionChanged
            // this raises sets -1 again and stops there.
            listBox.SelectedIndex = -1;
        }
    }
}
