/*
 * Window that makes its own AutoUpdateViewModel the DataContext; the view model starts the update
 * in its constructor. The window then gives the view model a Close callback that shuts this
 * window. The close button's mouse-down handler closes the window directly.
 */
using LocalUpdater.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LocalUpdater.View
{
    /// <summary>
    /// AutoUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoUpdateView : Window
    {
        public AutoUpdateView()
        {
            InitializeComponent();
            var vm = new AutoUpdateViewModel() { };
            this.DataContext = vm;
            vm.Close = new Action(() =>
            {
                this.Close();
            });
        }

        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
