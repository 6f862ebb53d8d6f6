/*
 * User control with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// Selectuser.xaml 的交互逻辑
    /// </summary>
    public partial class Selectuser : UserControl
    {
        public Selectuser()
        {
            InitializeComponent();
        }
    }
}
