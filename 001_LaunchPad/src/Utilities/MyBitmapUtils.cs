using LaunchPad.Service;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// 图片加载：程序资源、网络图片与默认图片；网络图片缓存在 CacheService
    /// </summary>
    public static class MyBitmapUtils
    {
        private static readonly HttpClient httpClient = new HttpClient();

        #region 默认图片
        public static BitmapImage DefaultTransformingBitmap => Get("/Resources/transforming.gif", UriKind.Relative);
        public static BitmapImage DefaultLoadBitmap => Get("/Resources/load.png", UriKind.Relative);
        public static BitmapImage DefaultLoadingBitmap => Get("/Resources/loading.gif", UriKind.Relative);
        public static BitmapImage DefaultGroupgrayBitmap => Get("/Resources/groupgray.png", UriKind.Relative);
        public static BitmapImage DefaultGroupsendgrBitmap => Get("/Resources/groupsendgr.png", UriKind.Relative);
        public static BitmapImage DefaultChatGroupBitmap => Get("/Resources/ChatGroup.png", UriKind.Relative);
        public static BitmapImage DefaultSendotherBitmap => Get("/Resources/sendother.png", UriKind.Relative);
        public static BitmapImage DefaultUserBitmap => Get("/Resources/mosheng.png", UriKind.Relative);
        #endregion

        /// <summary>
        /// 加载图片：Relative 为程序资源（如 /Resources/Drawing.png），Absolute 为网络地址或本地路径；地址为空或加载失败时返回 null。
        /// 图片加载解码后冻结，可在任意线程使用
        /// </summary>
        public static BitmapImage Get(string url, UriKind kind)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            if (kind != UriKind.Relative)
            {
                return Task.Run(() => DownloadAsync(url)).Result;
            }
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri("pack://application:,,,/LaunchPad;component" + url, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 群文件缩略图，按文件的 originObjectKey 缓存
        /// </summary>
        public static BitmapImage Get(string url, string originObjectKey)
        {
            BitmapImage image = CacheService.GetFromOssFileCache(originObjectKey);
            if (image == null)
            {
                image = Get(url, UriKind.Absolute);
                CacheService.SetToOssFileCache(originObjectKey, image);
            }
            return image;
        }

        /// <summary>
        /// 下载图片，有缩略图时用缩略图；按地址缓存
        /// </summary>
        public static async Task<BitmapImage> GetAsync(string url, string thumbnails)
        {
            string address = string.IsNullOrWhiteSpace(thumbnails) ? url : thumbnails;
            BitmapImage image = CacheService.GetFromOssFileCache(address);
            if (image == null)
            {
                image = await DownloadAsync(address);
                CacheService.SetToOssFileCache(address, image);
            }
            return image;
        }

        /// <summary>
        /// 头像，地址为空时为默认头像
        /// </summary>
        public static BitmapSource GetUserImage(string url, UriKind kind)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return DefaultUserBitmap;
            }
            BitmapSource image = CacheService.GetFromUserImageCache(url);
            if (image == null)
            {
                image = Get(url, kind);
                CacheService.SetToUserImageCache(url, image);
            }
            return image;
        }

        /// <summary>
        /// 下载头像，地址为空或下载失败时为默认头像
        /// </summary>
        public static async Task<BitmapSource> GetUserImageAsync(string url)
        {
            BitmapSource image = CacheService.GetFromUserImageCache(url);
            if (image == null)
            {
                image = await DownloadAsync(url);
                CacheService.SetToUserImageCache(url, image);
            }
            return image ?? DefaultUserBitmap;
        }

        /// <summary>
        /// 按文件扩展名取文件图标
        /// </summary>
        public static BitmapImage GetFileDefaultBitmap(string fileName)
        {
            string ext = Path.GetExtension(fileName ?? string.Empty).ToLower();
            string icon;
            switch (ext)
            {
                case ".pdf": icon = "file_pdf"; break;
                case ".doc": case ".docx": case ".txt": icon = "file_word"; break;
                case ".xls": case ".xlsx": icon = "file_excel"; break;
                case ".ppt": case ".pptx": icon = "file_ppt"; break;
                case ".dwg": case ".rvt": case ".ifc": icon = "file_dwg"; break;
                case ".png": case ".jpg": case ".jpeg": case ".gif": case ".bmp": icon = "file_image"; break;
                case ".mp3": case ".wav": case ".amr": case ".m4a": icon = "file_audio"; break;
                default: icon = "file_other"; break;
            }
            return Get("/Resources/" + icon + ".png", UriKind.Relative);
        }

        /// <summary>
        /// 下载图片数据并解码，失败时返回 null
        /// </summary>
        private static async Task<BitmapImage> DownloadAsync(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            try
            {
                byte[] bytes = File.Exists(url) ? File.ReadAllBytes(url) : await httpClient.GetByteArrayAsync(url);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = new MemoryStream(bytes);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
