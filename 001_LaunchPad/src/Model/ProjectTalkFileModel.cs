using LaunchPad.Command;
using LaunchPad.DataModel;
using System.Windows.Media;

namespace LaunchPad.Model
{
    /// <summary>
    /// 群文件列表中的一项
    /// </summary>
    public class ProjectTalkFileModel : NotificationObject
    {
        public string DocumentId { get; set; }
        public string AttachmentId { get; set; }
        public string FileName { get; set; }
        public string TransformResultObjectKey { get; set; }

        /// <summary>
        /// 打开文件时使用的附件
        /// </summary>
        public GroupAttachModel AttachModel { get; set; }

        private ImageSource _thumbnailUrl;
        public ImageSource ThumbnailUrl
        {
            get { return _thumbnailUrl; }
            set { _thumbnailUrl = value; RaisePropertyChanged("ThumbnailUrl"); }
        }

        private bool _isTransformation;
        /// <summary>
        /// 是否转换完成
        /// </summary>
        public bool IsTransformation
        {
            get { return _isTransformation; }
            set { _isTransformation = value; RaisePropertyChanged("IsTransformation"); }
        }
    }
}
