/*
 * Static settings: a data folder under the shared Documents folder where error logs go, and the
 * server base URL read from the ServerUrl app setting at type initialization.
 */
using System;
using System.Configuration;

namespace LocalUpdater.Model
{
    public class GlobalVariable
    {
        public static string dataAddress = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\Wechat\\";
        public static string serviceadress = UrlFind();
        public static string UrlFind()
        {
            return ConfigurationManager.AppSettings["ServerUrl"].ToString();
        }

        public static string Remarkemoty = "群聊备注仅自己可见";
    }
}
