/*
 * Shows a document in a CefSharp browser at a given address and offers two actions. Forwarding
 * reads the page source, pulls a JSON array out of a hidden div, turns it into GroupAttachModel
 * items and posts them as a project message on a background thread. Saving asks for a target path,
 * resolves a storage path from the viewer URL's query, and downloads through ApiInterface. Both
 * actions use the Interface resolved in the constructor. The file name kept in Info gives the
 * window title, the default save name and a working file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Newtonsoft.Json;
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LocalUpdater.Model;
using System.Windows.Input;
using System.Threading;
using CefSharp;

namespace LaunchPad.View
{
    /// <summary>
    /// OfficeView.xaml 的交互逻辑
    /// </summary>
    public partial class OfficeView : Window
    {

        public MessageInfos Info { get; set; }
        public string GroupName { get; set; }

        public ApiInterface Interface { get; set; }

        public OfficeView(string url, string filename)
        {
            InitializeComponent();
            wbrReport.Address = url;
            Interface = MyServiceProvider.GetService<ApiInterface>();
            Title = filename;
            Info = new MessageInfos() { FileName = filename, };
            Forward.Visibility = Visibility.Visible;

        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Blocks until the frame's HTML source is returned.
            string html = wbrReport.GetMainFrame().GetSourceAsync().Result;
            // Matches the div with id selectPdfInfo and the hidden attribute written exactly this
            // way; the greedy group does not cross line breaks.
            Regex regexdiv = new Regex("<div id=\"selectPdfInfo\" hidden=\"\">(.*)</div>");
            Match matchdiv = regexdiv.Match(html);
            string fordivresult = matchdiv.ToString();
            // Without the div, the click does nothing and the window stays open.
            if (matchdiv.Success)
            {
                // Greedy match from the first "[{" to the last "}]", e.g. "<div
                // ...>[{"a":1},{"a":2}]</div>" yields the whole array text for deserialization.
                Regex regexclass = new Regex("\\[\\{(.*)\\}\\]");
                List<GroupAttachModel> attachs = (JsonConvert.DeserializeObject<List<GroupAttachModel>>(regexclass.Match(fordivresult).Value));
                // A null result shows a tip and keeps the window open so the user can choose
                // again.
                if (attachs == null)
                {
                    Tip tip = new Tip("请选择至少一个视点");
                    tip.ShowAndAutoClose();
                    return;
                }
                MessageCreateInModel messageModel = new MessageCreateInModel()
                {
                    GroupId = UserLogined.ProjectId,
                    MessageType = MessageType.Normal,
                    Attachs = attachs,
                };
                // The window closes without waiting for the request to finish.
                Thread thread = new Thread(()=> { Interface.ProjectTalkMessageCreate(messageModel); });
                thread.Start();
                Close();
            }
        }


        private void SaveDrawing(object sender, RoutedEventArgs e)
        {
            try
            {
                string url = wbrReport.Address;
                System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = "All files (*.*)|*.*";
                dialog.FileName = Info.FileName; 
                // Only Cancel stops here; any other dialog result proceeds to the download.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                string distinationFile = dialog.FileName;
                var dic = ParseQueryString(url);
                // The viewer address must carry an originobjectkey parameter; the saved file comes
                // from the path resolved from it, not from the viewer URL. Without the key,
                // KeyNotFoundException is raised and caught below, which shows the failure tip.
                string filePath = Interface.GetFileOssPath(dic["originobjectkey"]);
                // Passes a working path built from dataAddress, the file name and "_Downloading",
                // together with the chosen destination.
                Interface.DownloadDoc(filePath, GlobalVariable.dataAddress + Info.FileName + "_Downloading", distinationFile);
                Tip tip = new Tip("文件保存成功");
                tip.ShowAndAutoClose();
            }

            catch (Exception)
            {
                // Any exception from the dialog, URL parsing, key lookup or download ends here
                // with the failure tip.
                new Tip("文件保存失败，请重试").ShowAndAutoClose();
            }

        }

        /// <summary>
        /// Turns the URL query into a dictionary. It strips the leading '?', splits on '&amp;', and
        /// cuts each pair at its first '='. Repeated keys are joined with commas. Values are not
        /// URL-decoded and keys are case-sensitive. Example: "?a=1&amp;b=&amp;a=2" gives a → "1,2"
        /// and b → "".
        /// </summary>
        public Dictionary<string, string> ParseQueryString(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentNullException("url");
            }
            // The Uri constructor throws for relative or malformed addresses; SaveDrawing catches
            // this.
            var uri = new Uri(url);
            if (string.IsNullOrWhiteSpace(uri.Query))
            {
                return new Dictionary<string, string>();
            }
            return uri.Query.Substring(1)
                .Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(param => param.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries))
                .GroupBy(part => part[0], part => part.Length > 1 ? part[1] : string.Empty)
                .ToDictionary(group => group.Key, group => string.Join(",", group));
        }

    }
}
