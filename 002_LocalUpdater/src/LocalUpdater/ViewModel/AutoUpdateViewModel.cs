/*
 * Runs a standalone update: the constructor kills running LaunchPad processes and loads a
 * file-to-folder map from config, then starts the download flow without awaiting it. The flow
 * reads the local version from LocalVersion.xml and asks the server for an upgrade. It downloads
 * the zip into the Personal folder while a DispatcherTimer polls the file size for progress. It
 * extracts and copies the files into the app folder or mapped folders, then rewrites the version
 * XML. Bound visibility properties swap the progress bar for the buttons and tip when it finishes;
 * OpenZallaTia then launches LaunchPad.exe and exits.
 */
using LocalUpdater.Command;
using LocalUpdater.Model;
using LocalUpdater.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;

namespace LocalUpdater.ViewModel
{
    /// <summary>
    /// 更新
    /// </summary>
    public class AutoUpdateViewModel : NotificationObject
    {
        /// <summary>
        /// Set by the view to close its window; OpenZallaTia calls it before starting LaunchPad.
        /// </summary>
        public Action Close { get; set; }
        /// <summary>
        /// The window closed by CloseAutoUpdateCommand.
        /// </summary>
        public Window MainWindow { get; set; }

        /// <summary>
        /// Percent 0–100 computed by the progress timer from bytes on disk over SizeTxt.
        /// </summary>
        public int _processbarValue;
        public int ProcessbarValue
        {
            get { return _processbarValue; }
            set
            {
                _processbarValue = value;
                RaisePropertyChanged("ProcessbarValue");
            }
        }

        /// <summary>
        /// Status text shown to the user; each stage of DowmloadAsync overwrites it.
        /// </summary>
        public string _updateprocess;
        public string UpdateProcess
        {
            get { return _updateprocess; }
            set
            {
                _updateprocess = value;
                RaisePropertyChanged("UpdateProcess");
            }
        }

        /// <summary>
        /// Starts Hidden; shown when the server has no update or after a successful copy.
        /// </summary>
        public Visibility _buttonVisibility;
        public Visibility ButtonVisibility
        {
            get { return _buttonVisibility; }
            set
            {
                _buttonVisibility = value;
                RaisePropertyChanged("ButtonVisibility");
            }
        }

        /// <summary>
        /// Starts Visible and is hidden once the flow reaches a final state.
        /// </summary>
        public Visibility _processbarVisibility;
        public Visibility ProcessbarVisibility
        {
            get { return _processbarVisibility; }
            set
            {
                _processbarVisibility = value;
                RaisePropertyChanged("ProcessbarVisibility");
            }
        }

        /// <summary>
        /// Starts Hidden and is shown only after files were copied and the version XML rewritten.
        /// </summary>
        public Visibility _tipVisibility;
        public Visibility TipVisibility
        {
            get { return _tipVisibility; }
            set
            {
                _tipVisibility = value;
                RaisePropertyChanged("TipVisibility");
            }
        }

        #region 绑定命令

        #region 关闭升级窗口-CloseAutoUpdateCommand

        /// <summary>
        /// 命令是否可用
        /// </summary>
        /// <returns></returns>
        private bool CanCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// 关闭升级窗口命令
        /// </summary>
        public ICommand CloseAutoUpdateCommand
        {
            // Each read builds a new BindingCommand; CanCommandExecute always returns true, so the
            // command is always enabled.
            get { return new BindingCommand(CloseAutoUpdate, CanCommandExecute); }
        }

        #endregion

        #region OpenZallaTia--OpenZallaTiaCommand

        /// <summary>
        /// 打开应用命令
        /// </summary>
        public ICommand OpenZallaTiaCommand
        {
            get { return new BindingCommand(OpenZallaTia, CanCommandExecute); }
        }

        #endregion
        #endregion

        /// <summary>
        /// Order matters: LaunchPad is killed before its files are replaced, and Folders must be
        /// loaded before DowmloadAsync because the copy step reads it. DowmloadAsync is not awaited
        /// and runs synchronously up to its first await, so the version request blocks this
        /// constructor. This catch only sees failures from KillProcess or GetHandleFolders, since
        /// DowmloadAsync catches its own.
        /// </summary>
        public AutoUpdateViewModel()
        {
            try
            {
                //默认设置命令按钮不可用
                ButtonVisibility = Visibility.Hidden;

                //默认设置提示语不可用
                TipVisibility = Visibility.Hidden;

                //默认设置进度条可见
                ProcessbarVisibility = Visibility.Visible;

                //关闭 LaunchPad 进程
                KillProcess();

                //取得需要替换的文件夹
                Folders = GetHandleFolders();

                //开始下载文件并且替换
                DowmloadAsync();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        //关闭所有进程
        public void KillProcess()
        {
            // Matches processes by name without the .exe extension.
            foreach (System.Diagnostics.Process myProc in System.Diagnostics.Process.GetProcessesByName("LaunchPad"))
            {
                myProc.Kill();
            }
        }

        //取得新版本的信息
        public static GetAppVersionUpgradeDto GetNewVersion()
        {
            try
            {
                // Throws if the file is missing or a Config element has no Version child; the
                // catch rethrows, so DowmloadAsync's outer catch reports it. With several Config
                // elements, the last one's Version wins.
                string xmlPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"LocalVersion.xml");
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlPath);
                XmlNodeList nl = doc.SelectNodes("//Config");
                string localversion = string.Empty;
                foreach (XmlElement node in nl)
                {
                    XmlNodeList list = node.GetElementsByTagName("Version");
                    localversion = list[0].InnerText;

                }
                // The local version goes into the query string as-is, e.g. version=1.2.0.
                string CheckVersionUrl = GlobalVariable.serviceadress + "/main/api/AppVersions/Upgrade?" + "version=" + localversion;
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("apiVersion", "1.0");
                    httpClient.DefaultRequestHeaders.Add("platformVersion", "1.0");
                    httpClient.DefaultRequestHeaders.Add("platform", "PC");
                    // .Result blocks the calling thread until the response arrives. The status
                    // code is not checked; whatever body comes back is deserialized.
                    HttpResponseMessage responseMessage = httpClient.GetAsync(CheckVersionUrl).Result;
                    string resString = responseMessage.Content.ReadAsStringAsync().Result;
                    var newversion = JsonConvert.DeserializeObject<GetAppVersionUpgradeDto>(resString);
                    // Null means no update, both for an empty body and for NoRemind; Force and
                    // Remind proceed identically.
                    if (newversion != null && newversion.UpgradeState != UpgradeState.NoRemind)
                    {
                        return newversion;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return null;
        }

        //异步下载并且替换文件
        private async Task DowmloadAsync()
        {
            try
            {
                UpdateProcess = "正在下载新版本文件，请耐心等待";

                //获取新版本的信息
                GetAppVersionUpgradeDto newversion = GetNewVersion();

                //服务器没有提供新版本时，提示已是最新版本并显示打开按钮
                if (newversion == null)
                {
                    UpdateProcess = "当前已是最新版本";
                    ProcessbarVisibility = Visibility.Hidden;
                    ButtonVisibility = Visibility.Visible;
                    return;
                }

                #region 定义url下载位置，zip包位置，文件解压位置

                //获取exe文件路径
                string dir = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

                //定义zip文件位置
                string mydocpath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ZallaTia.zip");

                //定义zip解压文件位置
                string extractPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NewVersion");
                #endregion

                #region 每次下载之前，先清理上次下载的文件

                //如果存在zip文件就先删掉
                if (File.Exists(mydocpath))
                {
                    File.Delete(mydocpath);
                }

                //如果存在解压文件夹，则把文件夹中所有文件都清空
                if (Directory.Exists(extractPath))
                {
                    // DeleteFiles removes the extract folder itself, which is recreated before
                    // extraction. It must be gone because ExtractToDirectory throws when a target
                    // file already exists.
                    DeleteFiles(extractPath);
                }
                #endregion
                //定义进度条计时器
                System.Windows.Threading.DispatcherTimer dt = new System.Windows.Threading.DispatcherTimer();

                //这里要考虑的一个问题是，下载的文件大于100M时需要将间隔扩大
                dt.Interval = TimeSpan.FromMilliseconds(100);
                dt.Tick += (x, y) =>
                {
                    if (File.Exists(mydocpath))
                    {
                        // Example: SizeTxt "10485760" with 5242880 bytes on disk shows 5.00MB /
                        // 10.00MB, and percent 0.5 gives ProcessbarValue 50. The timer stops
                        // itself only when the length text equals SizeTxt exactly.
                        long theLength = new FileInfo(mydocpath).Length;
                        string theLengthMB = ((double)theLength / (1024d * 1024d)).ToString("f2");
                        if (theLength.ToString() != newversion.SizeTxt)
                        {
                            UpdateProcess = "已下载" + theLengthMB + "MB" + " / " + ((long.Parse(newversion.SizeTxt) / (1024d * 1024d)).ToString("f2")) + "MB";
                            double Size = double.Parse(newversion.SizeTxt);
                            double percent = (theLength) / Size;
                            ProcessbarValue = Convert.ToInt32(percent * 100);
                        }
                        else
                        {
                            dt.Stop();
                            return;
                        }
                    }
                };
                dt.Start();

                //下载
                bool isLoadSuccess = await Task.Run(() =>
                {
                    try
                    {
                        // Streams the response in 1 KB chunks; FileMode.Create truncates any
                        // existing zip. Read returns 0 at end of stream, which ends the loop.
                        using (WebResponse response = (WebRequest.Create(newversion.AutoUpgradeUrl) as HttpWebRequest).GetResponse())
                        using (Stream stream = response.GetResponseStream())
                        using (Stream fileStream = new FileStream(mydocpath, FileMode.Create))
                        {
                            byte[] byteArry = new byte[1024];
                            int contentSize = stream.Read(byteArry, 0, byteArry.Length);
                            while (contentSize > 0)
                            {
                                fileStream.Write(byteArry, 0, contentSize);
                                contentSize = stream.Read(byteArry, 0, byteArry.Length);
                            }
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        UpdateProcess = "下载新版本失败，请重试";
                        MessageBox.Show(ex.ToString());
                        return false;
                    }
                });

                //下载结束（成功或失败）后停止进度条计时器
                dt.Stop();

                //是否下载成功
                if (isLoadSuccess)
                {
                    UpdateProcess = "新版本已下载完毕，正在配置本地文件";
                }
                else
                {
                    UpdateProcess = "下载新版本失败，请重试";
                    return;
                }


                //解压下载的文件,这里需要非常注意，部分文件是不能解压的或者替换的
                bool isCopySuccess = await Task.Run(() =>
                {
                    try
                    {
                        if (!Directory.Exists(extractPath))
                        {
                            Directory.CreateDirectory(extractPath);
                        }

                        ZipFile.ExtractToDirectory(mydocpath, extractPath);

                        //新版本文件替换旧版本文件
                        string[] filenames = Directory.GetFiles(extractPath);
                        foreach (var file in filenames)
                        {
                            string filename = Path.GetFileName(file);
                            //这些文件是不能动态替换的
                            if (filename != "Newtonsoft.Json.dll" && filename != "d3dcompiler_47.dll")
                            {
                                // Mapped file names go to their configured folder, created if
                                // needed; all others go to the app folder. Copies overwrite
                                // existing files. The key match is case-sensitive because
                                // ToDictionary uses the default string comparer.
                                if (Folders.ContainsKey(filename))
                                {
                                    if (!Directory.Exists(GetValueByKey(Folders, filename)))
                                    {
                                        Directory.CreateDirectory(GetValueByKey(Folders, filename));
                                    }
                                    File.Copy(file, Path.Combine(GetValueByKey(Folders, filename), Path.GetFileName(file)), true);
                                }
                                else
                                {
                                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
                                }

                            }
                        }
                        // The zip and the extracted folder are removed only after every copy
                        // succeeded; an earlier exception leaves them for the next run's cleanup.
                        File.Delete(mydocpath);

                        //替换完成删除解压生成的文件夹
                        DirectoryInfo directoryInfo = new DirectoryInfo(extractPath);
                        directoryInfo.Delete(true);

                        //替换version文件
                        XmlDocument doc = new XmlDocument();
                        // SelectSingleNode("Config") only matches when Config is the document
                        // element; otherwise root is null and this task returns false. Every child
                        // of Config, not just Version, gets the new version text.
                        string xmlPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalVersion.xml");
                        doc.Load(xmlPath);
                        XmlNode root = doc.SelectSingleNode("Config");
                        foreach (XmlNode child in root.ChildNodes)
                        {
                            child.InnerText = newversion.NewVersion;
                        }
                        doc.Save(xmlPath);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.ToString());
                        return false;
                    }
                });

                // On success the status text stays at the configuring message while the tip and
                // buttons appear.
                if (isCopySuccess)
                {
                    ButtonVisibility = Visibility.Visible;
                    ProcessbarVisibility = Visibility.Hidden;
                    TipVisibility = Visibility.Visible;
                }
                else
                {
                    UpdateProcess = "复制更新文件出错，请重试";
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions rethrown by GetNewVersion and failures in the cleanup before
                // the download.
                UpdateProcess = "下载新版本失败，请重试";
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Deletes all files and recurses into subfolders, except those whose name contains "$" or
        /// "Boot", then removes the folder. A skipped subfolder leaves it non-empty, so
        /// Directory.Delete throws and false is returned. DowmloadAsync ignores the result.
        /// </summary>
        public bool DeleteFiles(string path)
        {
            if (!Directory.Exists(path))
            {
                MessageBox.Show("Path is not Existed!");
                return false;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            FileInfo[] files = directoryInfo.GetFiles();

            try
            {
                foreach (FileInfo file in files)
                {
                    File.Delete(file.FullName);
                }

                //delete sub directories 
                if (directoryInfo.GetDirectories().Length != 0)
                {
                    foreach (DirectoryInfo childDir in directoryInfo.GetDirectories())
                    {
                        if (!childDir.ToString().Contains("$") && !childDir.ToString().Contains("Boot"))
                        {
                            DeleteFiles(directoryInfo.ToString() + "\\" + childDir.ToString());
                        }
                    }
                }

                Directory.Delete(path);
                return true;
            }
            catch (Exception es)
            {
                MessageBox.Show("Delete Failed!");

                return false;
            }
        }

        //打开应用
        private void OpenZallaTia()
        {
            try
            {
                // Closes the window, starts LaunchPad from the updater's base folder, then ends
                // this process. If Process.Start throws, Exit is skipped and the error is shown.
                var launchPath = System.IO.Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "LaunchPad.exe");
                Close();
                Process.Start(launchPath);
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        //得到需要替换的文件夹
        public Dictionary<string, string> Folders;
        public Dictionary<string, string> GetHandleFolders()
        {
            // Expects the HandlerFolders section as a Hashtable. If it is missing, the as cast
            // yields null and Cast throws, so the constructor's catch shows the error and the
            // download never starts.
            return (ConfigurationManager.GetSection("HandlerFolders") as System.Collections.Hashtable
                      ).Cast<System.Collections.DictionaryEntry>()
                       .ToDictionary(n => n.Key.ToString()
                                   , n => n.Value.ToString());
        }
        /// <summary>
        /// Linear scan with ordinal Equals; returns an empty string when the key is absent. It is
        /// only called after ContainsKey succeeded.
        /// </summary>
        public string GetValueByKey(Dictionary<string, string> dic, string key)
        {
            string value = "";
            foreach (KeyValuePair<string, string> pair in dic)
            {
                if (pair.Key.Equals(key))
                {
                    value = pair.Value;
                    break;
                }
            }
            return value;
        }
        //关闭升级窗口
        private void CloseAutoUpdate()
        {
            // Closes MainWindow, not the view's own window, which uses the Close callback instead.
            MainWindow.Close();
        }
    }
}
