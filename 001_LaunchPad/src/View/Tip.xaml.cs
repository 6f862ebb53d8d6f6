/*
 * A small message window for short notices. ShowAndAutoClose shows it and closes it two seconds
 * later; ShowAndAutoHide hides it instead, so the same window can be shown again.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace LaunchPad.View
{
    /// <summary>
    /// Tip.xaml 的交互逻辑
    /// </summary>
    public partial class Tip : Window
    {
        public Tip(string content)
        {
            InitializeComponent();
            tiptool.Text = content;
        }

        public async void ShowAndAutoClose()
        {
            this.Show();
            await Task.Delay(TimeSpan.FromSeconds(2));
            this.Close();
        }

        public async void ShowAndAutoHide()
        {
            this.Show();
            await Task.Delay(TimeSpan.FromSeconds(2));
            this.Hide();
        }
    }
}
