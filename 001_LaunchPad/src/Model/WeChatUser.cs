using LaunchPad.Command;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace LaunchPad.Model
{
    /// <summary>
    /// 讨论列表中的一行
    /// </summary>
    public class WeChatUser : NotificationObject
    {
        #region 讨论信息
        private string _projectid;
        public string Projectid
        {
            get { return _projectid; }
            set { _projectid = value; RaisePropertyChanged("Projectid"); }
        }

        private string _showName;
        public string ShowName
        {
            get { return _showName; }
            set { _showName = value; RaisePropertyChanged("ShowName"); }
        }

        private string _userId;
        /// <summary>
        /// 创建者 Id
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; RaisePropertyChanged("UserId"); }
        }

        private string _groupOwnerName;
        public string GroupOwnerName
        {
            get { return _groupOwnerName; }
            set { _groupOwnerName = value; RaisePropertyChanged("GroupOwnerName"); }
        }

        private ImageSource _groupOwnerPic;
        public ImageSource GroupOwnerPic
        {
            get { return _groupOwnerPic; }
            set { _groupOwnerPic = value; RaisePropertyChanged("GroupOwnerPic"); }
        }

        private string _groupCreateTime;
        public string GroupCreateTime
        {
            get { return _groupCreateTime; }
            set { _groupCreateTime = value; RaisePropertyChanged("GroupCreateTime"); }
        }

        private string _groupDescribe;
        public string GroupDescribe
        {
            get { return _groupDescribe; }
            set { _groupDescribe = value; RaisePropertyChanged("GroupDescribe"); }
        }

        private ImageSource _icon;
        public ImageSource Icon
        {
            get { return _icon; }
            set { _icon = value; RaisePropertyChanged("Icon"); }
        }

        private ImageSource _groupPic;
        public ImageSource GroupPic
        {
            get { return _groupPic; }
            set { _groupPic = value; RaisePropertyChanged("GroupPic"); }
        }

        private ImageSource _sendOtherPic;
        public ImageSource SendOtherPic
        {
            get { return _sendOtherPic; }
            set { _sendOtherPic = value; RaisePropertyChanged("SendOtherPic"); }
        }
        #endregion

        #region 状态
        private int _chatCount;
        /// <summary>
        /// 未读消息数
        /// </summary>
        public int ChatCount
        {
            get { return _chatCount; }
            set { _chatCount = value; RaisePropertyChanged("ChatCount"); }
        }

        private string _unReadCount;
        /// <summary>
        /// 未读数的显示文字
        /// </summary>
        public string UnReadCount
        {
            get { return _unReadCount; }
            set { _unReadCount = value; RaisePropertyChanged("UnReadCount"); }
        }

        private bool _isQuit;
        /// <summary>
        /// 讨论已关闭时为 true
        /// </summary>
        public bool IsQuit
        {
            get { return _isQuit; }
            set { _isQuit = value; RaisePropertyChanged("IsQuit"); }
        }

        private bool _closrButtonenable;
        public bool ClosrButtonenable
        {
            get { return _closrButtonenable; }
            set { _closrButtonenable = value; RaisePropertyChanged("ClosrButtonenable"); }
        }

        private bool _isOwnerVisibility;
        public bool IsOwnerVisibility
        {
            get { return _isOwnerVisibility; }
            set { _isOwnerVisibility = value; RaisePropertyChanged("IsOwnerVisibility"); }
        }

        private bool _ownerVisibility;
        public bool OwnerVisibility
        {
            get { return _ownerVisibility; }
            set { _ownerVisibility = value; RaisePropertyChanged("OwnerVisibility"); }
        }
        #endregion

        #region 群文件
        private bool _isHasFile;
        public bool IsHasFile
        {
            get { return _isHasFile; }
            set { _isHasFile = value; RaisePropertyChanged("IsHasFile"); }
        }

        private string _allGroupFilesCount;
        public string AllGroupFilesCount
        {
            get { return _allGroupFilesCount; }
            set { _allGroupFilesCount = value; RaisePropertyChanged("AllGroupFilesCount"); }
        }

        /// <summary>
        /// 群文件
        /// </summary>
        public ObservableCollection<ProjectTalkFileModel> AllGroupFiles { get; } = new ObservableCollection<ProjectTalkFileModel>();
        #endregion
    }
}
