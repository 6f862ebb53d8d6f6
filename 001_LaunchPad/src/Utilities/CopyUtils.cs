using System.Windows;
using System.Windows.Media.Imaging;

namespace LaunchPad.Utilities
{
    /// <summary>
    /// 复制到剪贴板
    /// </summary>
    public static class CopyUtils
    {
        /// <summary>
        /// 复制文字
        /// </summary>
        public static void CopyText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Clipboard.SetText(text);
            }
        }

        /// <summary>
        /// 复制图片
        /// </summary>
        public static void CopyIamge(BitmapImage image)
        {
            if (image != null)
            {
                Clipboard.SetImage(image);
            }
        }
    }
}
