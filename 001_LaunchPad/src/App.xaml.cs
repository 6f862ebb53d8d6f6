using LaunchPad.View;
using LocalUpdater.Model;
using LocalUpdater.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace LaunchPad
{
    /// <summary>
    /// App.xaml 的交互逻辑：检查更新，然后打开登录窗口。检查更新时的窗口关闭不结束程序
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                // 本地版本文件，更新程序同样读写它
                string xmlPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalVersion.xml");
                if (!File.Exists(xmlPath))
                {
                    string version = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
                    new XDocument(new XElement("Config", new XElement("Version", version))).Save(xmlPath);
                }

                GetAppVersionUpgradeDto newVersion = AutoUpdateViewModel.GetNewVersion();
                if (newVersion != null && new UpdateWindow(newVersion).ShowDialog() == true)
                {
                    Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalUpdater.exe"));
                    Shutdown();
                    return;
                }
            }
            catch (Exception)
            {
                // 无法检查更新时照常登录
            }

            LoginUC login = new LoginUC();
            if (!Dispatcher.HasShutdownStarted)
            {
                // 登录窗口关闭时程序结束；登录后它只是隐藏，主窗口关闭时结束程序
                MainWindow = login;
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                login.Show();
            }
        }
    }
}
