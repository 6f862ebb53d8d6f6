/*
 * A window that shows the given text as the content of its tiptool label.
 */
using System.Windows;

namespace LaunchPad.View
{
    /// <summary>
    /// TipDetails.xaml 的交互逻辑
    /// </summary>
    public partial class TipDetails : Window
    {
        public TipDetails(string tip)
        {
            InitializeComponent();
            tiptool.Content = tip;
        }
    }
}
