using LaunchPad.Model;
using System.IO;
using System.Net;
using System.Text;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// 同步 HTTP 请求
    /// </summary>
    public static class WebRequestUtils
    {
        /// <summary>
        /// 带当前令牌的 GET，返回响应文本
        /// </summary>
        public static string Get(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Headers.Add("Authorization", Tokken.Mytokken);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
