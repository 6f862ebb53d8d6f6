/*
 * Holds per-user display data for chat lists bound in WPF; in WechatUserInfo only the
 * UserIsChecked setter pushes changes, first to bound views through PropertyChanged, then to an
 * owner through OnCheckChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace LaunchPad.Model
{
    public class UserChatinfos : INotifyPropertyChanged
    {
        public string Userid { get; set; }
        public BitmapImage Usericon { get; set; }
        public string UserName { get; set; }
        public string NickName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class WechatUserInfo : INotifyPropertyChanged
    {
        // 用户微信头像
        public BitmapImage WechatUserImage { get; set; }
        // 用户微信id
        public string WechatUsertid { get; set; }
        // 用户微信群组id
        public string GroupId { get; set; }
        // 用户微信备注名称
        public string WechatUserName { get; set; }
        /// <summary>
        /// 标志是否被选中
        /// </summary>
        public bool _UserIsChecked;
        /// <summary>
        /// 标志是否被隐藏
        /// </summary>
        private bool _CheckBoxIsHide = false;
        /// <summary>
        /// 标志是否被隐藏
        /// </summary>
        public bool CheckBoxIsHide
        {
            get { return _CheckBoxIsHide; }
            set
            {
                _CheckBoxIsHide = value;
            }
        }

        // 选中状态改变时的回调
        public Action<WechatUserInfo> OnCheckChanged;

        /// <summary>
        /// 标志是否被选中
        /// </summary>
        public bool UserIsChecked
        {
            get { return _UserIsChecked; }
            set
            {
                // Storing before notifying lets views and the callback read the new value; the
                // setter notifies even when the value is unchanged.
                _UserIsChecked = value;
                OnPropertyChanged("UserIsChecked");
                if (OnCheckChanged != null)
                {
                    OnCheckChanged(this);
                }
            }
        }

        // 事件触发
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name when no argument is given.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
