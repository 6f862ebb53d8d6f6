/*
 * Runs the sign-in window: an embedded browser loads the WeChat QR-connect page, and each finished
 * frame load is checked for a code= parameter. Without one, the page source is scraped for an img
 * src, which is prefixed with WechatUrl and shown in wenpic. With one, the code is exchanged
 * through ApiInterface.Login, the returned tokens and user fields go into static holders, and
 * MainUC replaces this window. Failures fall back to RefreshCode, which reloads the QR page and
 * restarts the cycle. A timer refreshes the token and rebuilds the socket connection once a
 * refresh token is stored.
 */
using CefSharp;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.Utilities;
using LocalUpdater.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using WpfAnimatedGif;

namespace LaunchPad.View
{
    /// <summary>
    /// LoginUC.xaml 的交互逻辑
    /// </summary>
    public partial class LoginUC : Window
    {
        private Timer myTimer = new Timer();
        /// <summary>
        /// 微信开放平台地址，取自 appSettings 的 WechatUrl
        /// </summary>
        public static readonly string WechatUrl = System.Configuration.ConfigurationManager.AppSettings["WechatUrl"];
        /// <summary>
        /// Built once, when the type initializes, from WechatUrl; if the setting is missing, the
        /// null concatenates as empty and only the path remains. The href parameter passes inline
        /// CSS as a data: URI.
        /// </summary>
        public static readonly string GetWeiXinCodeAddress =
          WechatUrl + "/connect/qrconnect" +
          "?appid=YOUR_WECHAT_APPID" +
          "&scope=snsapi_userinfo,snsapi_login" +
          "&redirect_uri=https://api.launchpad.example/api/users/WechatLogin" +
          "&state=STATE&login_type=jssdk&self_redirect=true&styletype=&sizetype=&bgcolor=&rst=" +
          "&style=black" +
          "&href=data:text/css;base64,LmltcG93ZXJCb3ggLnFyY29kZSB7d2lkdGg6IDIwMHB4O30NCi5pbXBvd2VyQm94IC50aXRsZSB7ZGlzcGxheTogbm9uZTt9DQouaW1wb3dlckJveCAuaW5mbyB7d2lkdGg6IDIwMHB4O30NCi5zdGF0dXNfaWNvbiB7ZGlzcGxheTogbm9uZX0NCi5pbXBvd2VyQm94IC5zdGF0dXMge3RleHQtYWxpZ246IGNlbnRlcjt9";

        public ApiInterface Interface { get; set; }

        /// <summary>
        /// Static handle to the login window, assigned only after InitializeComponent succeeds, so
        /// it stays unset in a second instance that shuts down.
        /// </summary>
        public static Window MainWindow;

        public LoginUC()
        {
            Interface = MyServiceProvider.GetService<ApiInterface>();

            myTimer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            // 1000 * 6000 ms is 6,000,000 ms, so the tick comes every 100 minutes; Enabled starts
            // the timer right here in the constructor.
            myTimer.Interval = 1000 * 6000;
            myTimer.Enabled = true;

            try
            {
                // Counts the processes that share this executable's name. More than one means
                // another copy is running, so this one shuts down and returns before
                // InitializeComponent.
                if (Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Process.GetCurrentProcess().MainModule.ModuleName)).Length > 1)
                {
                    MessageBox.Show("本程序一次只能运行一个实例！", "提示");
                    Application.Current.Shutdown();
                    return;
                }

                InitializeComponent();

                // Setting Address starts the load; FrameLoadEnd then fires for this page and for
                // any later navigation, including reloads from RefreshCode.
                browser.Address = GetWeiXinCodeAddress;
                browser.FrameLoadEnd += OnFrameLoadEnd;
                browser.Loaded += OnViewLoaded;
                MainWindow = this;
            }
            catch (Exception ex)
            {
                LogUtils.ErrorLogTxt(ex);
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// 刷新和重连信号器
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private async void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            // Does nothing until a login has stored a refresh token. The token refresh is awaited
            // before the connection is rebuilt; a failure is logged and the next tick tries again.
            try
            {
                if (!string.IsNullOrEmpty(CurrentLoginInfo.RefreshToken))
                {
                    await Interface.RefreshToken();
                    await SocketService.BuildConnection();
                }
            }
            catch (Exception ex)
            {
                LogUtils.ErrorLogTxt(ex);
            }
        }

        private void OnViewLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void OnFrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            try
            {
                // A URL without code= is the QR page itself, so the image is scraped on a worker
                // task and the handler returns at once.
                if (!e.Url.Contains("code="))
                {
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            //获取方式
                            var html = browser.GetMainFrame().GetSourceAsync().Result;
                            // Group 2 is the src value of an img tag, with matching single or
                            // double quotes removed through the group 1 backreference; each match
                            // overwrites src, so the last img tag wins.
                            Regex reg = new Regex("(?i)<img\\b[^>]*?src=(['\"]?)([^'\"\\s>]+)\\1[^>]*>");
                            MatchCollection matchs = reg.Matches(html);
                            string src = String.Empty;
                            foreach (Match m in matchs)
                            {
                                src = m.Groups[2].Value + "\n";
                            }
                            // The scraped src is treated as relative to WechatUrl.
                            src = WechatUrl + src;
                            this.Dispatcher.Invoke(() =>
                            {
                                wenpic.Source = new BitmapImage(new Uri(src));
                            });
                        }
                        catch (Exception ex)
                        {
                            LogUtils.ErrorLogTxt(ex);
                            // A failed scrape or image load reloads the page, and that reload runs
                            // this handler again.
                            RefreshCode();
                        }
                    });
                    return;

                }
                // Swaps the QR code for a 25x25 loading animation while the code is exchanged;
                // RefreshCode later restores the 250x250 size.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ImageBehavior.SetAnimatedSource(wenpic, MyBitmapUtils.DefaultLoadingBitmap);
                    wenpic.Height = 25;
                    wenpic.Width = 25;
                });
                int i = e.Url.IndexOf("code=");
                var ss = e.Url.Substring(i);
                int end = ss.IndexOf("&");
                int start = ss.IndexOf("=");
                // For ...?code=abc&state=STATE, ss is code=abc&state=STATE, start is 4 and end is
                // 8, which gives abc. If no & follows the code, end is -1, Substring throws, and
                // the catch refreshes the QR code.
                string s = ss.Substring(start + 1, end - start - 1);

                // Blocks this callback until the server answers; a null result counts as a failed
                // login.
                var loginxinxi = this.Interface.Login(s).Result;

                //登录成功返回信息表
                if (loginxinxi != null)
                {
                    // A response without TokenData is handled as a failed login too.
                    if (loginxinxi.TokenData == null)
                    {
                        RefreshCode();
                        return;
                    }
                    Tokken.Mytokken = "Bearer " + loginxinxi.TokenData.accessToken;
                    Tokken.UrlImg = loginxinxi.User.AvatarUrl;
                    Tokken.LoginUserName = loginxinxi.User.NickName;
                    UserLogined.UserID = loginxinxi.User.UserId;

                    UserLogined.IsXiaoYu = loginxinxi.User.IsXiaoYu;
                    CurrentLoginInfo.IsSubscribe = loginxinxi.User.IsSubscribe;

                    // Once the refresh token is stored, OnTimedEvent starts refreshing on each
                    // tick.
                    CurrentLoginInfo.RefreshToken = loginxinxi.TokenData.refreshToken;
                    CurrentLoginInfo.LoginTime = DateTime.Now.ToString();

                    // Waits for GetCurrentUser to finish before MainUC opens; its return value is
                    // discarded.
                    _ = Interface.GetCurrentUser().Result;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        IndeterminateToDeterminateCircularProgress.Visibility = Visibility.Visible;
                        MainUC mainUC = new MainUC();
                        // The window is hidden rather than closed, so it stays alive behind
                        // MainUC.
                        this.Hide();
                        mainUC.Show();
                    });
                }
                else//登录失败//刷新二维码
                {
                    RefreshCode();
                }
            }
            catch (Exception)
            {
                RefreshCode();
            }
        }

        /// <summary>
        /// 刷新二维码
        /// </summary>
        public void RefreshCode()
        {
            // Runs on the window's dispatcher, so the 500 ms Sleep holds the UI thread. Setting
            // Address reloads the QR page and sends control back through OnFrameLoadEnd.
            this.Dispatcher.Invoke(() =>
            {
                System.Threading.Thread.Sleep(500);
                wenpic.Height = 250;
                wenpic.Width = 250;
                wenpic.Source = null;
                browser.Address = GetWeiXinCodeAddress;
            });
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            // Kill ends the whole process, including any other windows or running threads.
            Process.GetCurrentProcess().Kill();
        }
    }
}
