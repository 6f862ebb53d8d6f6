/*
 * User control whose bindings resolve against a new LoginVM, created each time the control is
 * constructed.
 */
using LaunchPad.ViewModel;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// LoginInfoUC.xaml 的交互逻辑
    /// </summary>
    public partial class LoginInfoUC : UserControl
    {
        public LoginInfoUC()
        {
            InitializeComponent();
            DataContext = new LoginVM();
        }
    }
}
