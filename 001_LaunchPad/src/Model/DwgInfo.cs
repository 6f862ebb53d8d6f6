/*
 * Holds display data for one document entry: a bitmap, an id, and name, size, status and
 * creation-time strings, all as plain auto-properties. The class implements
 * INotifyPropertyChanged, but none of its setters call OnPropertyChanged. So changing a value
 * after a view has bound to it does not refresh that view.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using static System.Net.Mime.MediaTypeNames;

namespace LaunchPad.Model
{
    /// <summary>
    /// 文档信息
    /// </summary>
   public class DwgInfo : INotifyPropertyChanged
    {
        public BitmapImage DwgImage { get; set; }

        public String Documentid { get; set; }

        /// <summary>
        /// 文档名字
        /// </summary>
        public String DwgName { get; set; }
        
        /// <summary>
        /// 文档大小
        /// </summary>
        public String DwgSize   { get; set; }
        
        /// <summary>
        /// 文档状态
        /// </summary>
        public String DwgStatus { get; set; }
        
        /// <summary>
        /// 文档创建时间
        /// </summary>
        public String DwgCreateTime { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called with no argument from inside a property, CallerMemberName supplies that
        /// property's name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(
                         this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
