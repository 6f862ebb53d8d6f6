/*
 * Window built around a ProblemViewVM created with the isfirst flag. The VM receives this window
 * through MainWindow and becomes the DataContext, and the same instance is exposed publicly. The
 * constructor sets the title and preloads the VM's description with the caret at its end. The text
 * handlers show WriteToTheme and WriteTodis only while their boxes are empty.
 */
using LaunchPad.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// ProblemView.xaml 的交互逻辑
    /// </summary>
    public partial class ProblemView : Window
    {
        /// <summary>
        /// Same instance as DataContext, so outside code can reach the VM directly.
        /// </summary>
        public ProblemViewVM problemViewVM;

        public ProblemView(string title,bool isfirst)
        {
            InitializeComponent();
            ProblemViewVM viewVM = new ProblemViewVM(isfirst);
            // The VM gets its window reference before binding starts through DataContext.
            viewVM.MainWindow = this;
            DataContext = viewVM;
            problemViewVM = viewVM;
            titlename.Content = title;
            Title = title;
            // Caret goes after the last character, e.g. a 10-character description gives
            // SelectionStart 10.
            int index = viewVM.GroupDescription.Length;
            DisName.Text = viewVM.GroupDescription;
            DisName.SelectionStart = index;
            DisName.Focus();

        }

        private void ThemesTextChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty text, even spaces, hides WriteToTheme.
                if(ThemeName.Text != "")
                {
                    WriteToTheme.Visibility = Visibility.Collapsed;
                }else
                {
                    WriteToTheme.Visibility = Visibility.Visible;
                }
            }catch(Exception)
            {

            }
            
        }

        private void DisTextChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (DisName.Text != "")
                {
                    WriteTodis.Visibility = Visibility.Collapsed;
                }
                else
                {
                    WriteTodis.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {

            }

        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult.
            Close();
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
    }
}
