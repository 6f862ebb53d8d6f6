using System.Windows;

namespace LaunchPad.View
{
    /// <summary>
    /// MainUC.xaml 的交互逻辑：主窗口
    /// </summary>
    public partial class MainUC : Window
    {
        public MainUC()
        {
            InitializeComponent();
        }
    }
}
