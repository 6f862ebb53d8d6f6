/*
 * User control whose data context is a fresh LoginVM, so each instance binds to its own view
 * model.
 */
using LaunchPad.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.View
{
    /// <summary>
    /// QRCodeUC.xaml 的交互逻辑
    /// </summary>
    public partial class QRCodeUC : UserControl
    {
        public QRCodeUC()
        {
            InitializeComponent();
            DataContext = new LoginVM();
            
        }

        
    }
}
