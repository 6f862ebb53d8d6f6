/*
 * Shows an available update's version, installer size and notes, and closes with DialogResult true
 * when the user accepts.
 */
using LaunchPad.Model;
using LocalUpdater.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// UpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow(GetAppVersionUpgradeDto info)
        {
            InitializeComponent();
            NewVersion.Text = info.NewVersion;
            // SizeTxt is a byte count; for example, "5242880" / 1048576 gives 5.00MB.
            ProgramInstallerSize.Text = ((long.Parse(info.SizeTxt)) / (1024.0 * 1024)).ToString("f2") + "MB";
            // '#' separates the note lines; each line becomes a Run followed by a LineBreak.
            string[] lines = info.UpdateDescription.Split('#');
            foreach (string line in lines)
            {
                UpdateDetail.Inlines.Add(new Run(line));
                UpdateDetail.Inlines.Add(new LineBreak());
            }
        }

        /// <summary>
        /// Closing without setting DialogResult makes ShowDialog return false.
        /// </summary>
        private void CloseBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Accepting sets DialogResult to true, which the caller of ShowDialog receives.
            DialogResult = true;
            Close();
        }
        private void OnGridMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void CloseBtn_MouseDown(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
