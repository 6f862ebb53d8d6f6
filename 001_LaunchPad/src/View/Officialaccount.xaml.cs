/*
 * Window with a single button that closes it with a false dialog result, so a caller using
 * ShowDialog gets false back.
 */
using System.Windows;
using System.Windows.Controls;
using LaunchPad.Model;

namespace LaunchPad.View
{
    /// <summary>
    /// Officialaccount.xaml 的交互逻辑
    /// </summary>
    public partial class Officialaccount : Window
    {


        public Officialaccount()
        {
            InitializeComponent();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {

            DialogResult = false;
            Close();
        }
    }
}
