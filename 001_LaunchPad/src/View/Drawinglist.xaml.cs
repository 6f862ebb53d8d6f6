using System.Windows;

namespace LaunchPad.View
{
    /// <summary>
    /// Drawinglist.xaml 的交互逻辑：当前讨论的图纸列表，DataContext 为 DrawinglistVM
    /// </summary>
    public partial class Drawinglist : Window
    {
        public Drawinglist()
        {
            InitializeComponent();
        }
    }
}
