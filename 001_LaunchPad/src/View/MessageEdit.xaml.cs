/*
 * Dialog that shows an existing message text for editing and ends with DialogResult true on
 * confirm or false on cancel. The constructor preloads the text with the caret at its end. The
 * text-changed handler keeps EditChange enabled only while the box holds any text.
 */
using LaunchPad.Service;
using LaunchPad.ViewModel;
using RestSharp;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// MessageEdit.xaml 的交互逻辑
    /// </summary>
    public partial class MessageEdit : Window
    {

        public MessageEdit(string oldmessage)
        {
            InitializeComponent();
            int index = oldmessage.Length;
            Editmes.Text = oldmessage;
            // Setting SelectionStart to the text length puts the caret after the last character,
            // e.g. "hello" gives 5, so typing continues at the end.
            Editmes.SelectionStart = index;
            Editmes.Focus();
        }

       

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // For a window shown with ShowDialog, setting DialogResult makes ShowDialog return
            // that value.
            DialogResult = false;
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging anywhere on the grid moves the window; DragMove needs the left button held,
            // which this event ensures.
            DragMove();
        }

        private void Editmes_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace alone counts as text here, so only a fully empty box disables EditChange.
            if (Editmes.Text == string.Empty)
            {
                EditChange.IsEnabled = false;
            }else
            {
                EditChange.IsEnabled = true;
            }
        }
    }
}
