/*
 * Lets the user pick one or more chats to forward to, using the same tick-and-search pattern as
 * the member list. Each WeChatUser becomes a WechatUserInfo with a fixed group icon, ShowName as
 * its name and Projectid as GroupId. Its OnCheckChanged callback adds it to or removes it from
 * ForwardGroups and updates the count text. Send and Cancel both set DialogResult on MainWindow
 * and close it, so MainWindow must be the window opened with ShowDialog. ForwardGroups keeps the
 * chosen chats after the window closes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using LaunchPad.Command;
using LaunchPad.DataModel;
using LaunchPad.Model;
using LaunchPad.Utilities;
using LaunchPad.View;
using System;
using System.Collections.ObjectModel;

namespace LaunchPad.ViewModel
{
    public class ForwardGroupListVM : NotificationObject
    {
        /// <summary>
        /// A new command is built on each read. The parameter's text is matched against GroupId,
        /// and the first hit in ForwardGroups is unticked, with break ending the scan. A null
        /// parameter is caught and ignored, and an unknown id changes nothing.
        /// </summary>
        public ICommand RemoveUserCommand
        {

            get
            {
                return new ParameterDelegateCommand(new Action<object>(str =>
                {
                    try
                    {
                        string groupId = str.ToString();
                        foreach (var item in this.ForwardGroups)
                        {
                            if (item.GroupId == groupId)
                            {
                                item.UserIsChecked = false;
                                this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {

                        return;
                    }
                }), null);
            }
        }


        private bool _DelUserVisibility;
        /// <summary>
        /// 是否显示删除
        /// </summary>
        public bool DelUserVisibility
        {
            get { return _DelUserVisibility; }
            set
            {
                _DelUserVisibility = value;
                RaisePropertyChanged("DelUserVisibility");
            }
        }

        public string _SomethingDetails;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string SomethingDetails
        {
            get { return _SomethingDetails; }
            set
            {
                _SomethingDetails = value;
                RaisePropertyChanged("SomethingDetails");
            }
        }

        public string _SearchDelUser;
        /// <summary>
        /// 搜索框
        /// </summary>
        public string SearchDelUser
        {
            get { return _SearchDelUser; }
            set
            {
                _SearchDelUser = value;
                RaisePropertyChanged("SearchDelUser");
            }
        }
        private BindingList<WechatUserInfo> _PartUserInfos = new BindingList<WechatUserInfo>();
        /// <summary>
        /// Assigning a new list also tries to tick the current SeletedGroupInfos unless it is
        /// already ticked or already in ForwardGroups. In the latter case the setter returns before
        /// RaisePropertyChanged. Unlike the member list, there is no check against the logged-in
        /// user.
        /// </summary>
        public BindingList<WechatUserInfo> PartUserInfos
        {
            get { return _PartUserInfos; }
            set
            {
                _PartUserInfos = value;
                //增加群成员，已下线
                if (!SeletedGroupInfos.UserIsChecked)
                {
                    if (ForwardGroups.Contains(SeletedGroupInfos))
                    {
                        return;
                    }
                    this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";
                    SeletedGroupInfos.UserIsChecked = true;
                }
                RaisePropertyChanged("PartUserInfos");
            }
        }
        /// <summary>
        /// Every chat built by the constructor, in the order given; TextChanged searches this list.
        /// </summary>
        public BindingList<WechatUserInfo> AllGroupInfos { get; set; }
        /// <summary>
        /// Chats currently ticked, kept in step by each item's OnCheckChanged callback; Send will
        /// not close while this is empty.
        /// </summary>
        public BindingList<WechatUserInfo> ForwardGroups { get; set; }

        public DelegateCommand TextChangedCommand { get; set; }

        public DelegateCommand SendCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public Window MainWindow { get; set; }

        private WechatUserInfo _SeletedGroupInfos = new WechatUserInfo();
        /// <summary>
        /// Selecting a chat ticks it unless it is null, already ticked, or already in
        /// ForwardGroups. An already-listed chat makes the setter return before
        /// RaisePropertyChanged.
        /// </summary>
        public WechatUserInfo SeletedGroupInfos
        {
            get { return _SeletedGroupInfos; }
            set
            {
                _SeletedGroupInfos = value;
                //增加群成员，已下线
                if (SeletedGroupInfos != null)
                {
                    if (!SeletedGroupInfos.UserIsChecked)
                    {
                        if (ForwardGroups.Contains(SeletedGroupInfos))
                        {
                            return;
                        }
                        SeletedGroupInfos.UserIsChecked = true;
                        this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";
                    }
                }
                RaisePropertyChanged("SeletedGroupInfos");
            }
        }

        private WechatUserInfo _SeletedPartUserInfos = new WechatUserInfo();
        /// <summary>
        /// Same rules for a chat picked from the search results, with the count text built before
        /// UserIsChecked is set.
        /// </summary>
        public WechatUserInfo SeletedPartUserInfos
        {
            get { return _SeletedPartUserInfos; }
            set
            {
                _SeletedPartUserInfos = value;
                //增加群成员，已下线
                if (SeletedPartUserInfos != null)
                {
                    if (!SeletedPartUserInfos.UserIsChecked)
                    {
                        if (ForwardGroups.Contains(SeletedPartUserInfos))
                        {
                            return;
                        }
                        this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";
                        SeletedPartUserInfos.UserIsChecked = true;
                    }
                }
                RaisePropertyChanged("SeletedPartUserInfos");
            }
        }
        /// <summary>
        /// Example: three chats give AllGroupInfos three unticked entries, all with CheckBoxIsHide
        /// true, in the same order. The text starts with the no-selection message.
        /// </summary>
        public ForwardGroupListVM(ObservableCollection<WeChatUser> allgroups)
        {
            this.DelUserVisibility = false;
            SomethingDetails = "未选择聊天";
            SendCommand = new DelegateCommand();
            SendCommand.ExecuteAction = new Action<object>(Send);
            CancelCommand = new DelegateCommand();
            CancelCommand.ExecuteAction = new Action<object>(Cancel);
            TextChangedCommand = new DelegateCommand();
            TextChangedCommand.ExecuteAction = new Action<object>(TextChanged);
            AllGroupInfos = new BindingList<WechatUserInfo>();
            ForwardGroups = new BindingList<WechatUserInfo>();
            foreach (var item in allgroups)
            {
                WechatUserInfo wechatUser = new WechatUserInfo();
                wechatUser.CheckBoxIsHide = true;
                wechatUser.UserIsChecked = false;
                wechatUser.WechatUserImage = MyBitmapUtils.Get("/Resources/ChatGroup.png", UriKind.Relative);
                wechatUser.WechatUserName = item.ShowName;
                wechatUser.GroupId = item.Projectid;
                // Adds the chat once when ticked and removes it when unticked. The Contains checks
                // keep repeated calls from duplicating entries or changing the count.
                wechatUser.OnCheckChanged = new Action<WechatUserInfo>(delegate (WechatUserInfo wu)
                {
                    if (wu.UserIsChecked)
                    {

                        if (!ForwardGroups.Contains(wu))
                        {
                            ForwardGroups.Add(wu);
                            this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";

                        }
                    }
                    else
                    {
                        if (ForwardGroups.Contains(wu))
                        {
                            ForwardGroups.Remove(wu);
                            this.SomethingDetails = "已选择了" + this.ForwardGroups.Count.ToString() + "个聊天";
                        }
                    }
                });
                AllGroupInfos.Add(wechatUser);

            }
        }
        /// <summary>
        /// 搜索改变，更改UI
        /// </summary>
        /// <param name="parameter"></param>
        private void TextChanged(object parameter)
        {
            // Rebuilds PartUserInfos on each change using an ordinal, case-sensitive substring
            // test, so "Dev" matches "DevTeam" but not "dev chat". Names are not null-checked
            // here, so each chat needs a non-null ShowName once a search runs. An empty search
            // lists every chat and hides the list. A null search shows the list with no results.
            this.PartUserInfos.Clear();
            this.DelUserVisibility = true;
            if (SearchDelUser != null)
            {
                foreach (WechatUserInfo item in this.AllGroupInfos)
                {
                    if (item.WechatUserName.Contains(SearchDelUser))
                    {
                        // Results were cleared above, so this only fires when one instance sits
                        // twice in AllGroupInfos. The break then stops the whole scan.
                        if (PartUserInfos.Contains(item))
                        {
                            break;
                        }
                        PartUserInfos.Add(item);
                    }
                }
            }
            if (SearchDelUser == "")
            {
                this.DelUserVisibility = false;
            }
        }
        /// <summary>
        /// 检查是否选中转发聊天
        /// </summary>
        /// <param name="parameter"></param>
        private void Send(object parameter)
        {
            // With nothing ticked, Send does nothing and the window stays open.
            if (ForwardGroups.Count == 0)
            {
                return;
            }
            MainWindow.DialogResult = true;
            MainWindow.Close();
        }
        /// <summary>
        /// 取消转发，关闭页面
        /// </summary>
        /// <param name="parameter"></param>
        private void Cancel(object parameter)
        {
            // Closes with DialogResult false; ForwardGroups is left as it was.
            MainWindow.DialogResult = false;
            MainWindow.Close();
        }

        //**********************************************属性改变回调********************************************//
        public new event PropertyChangedEventHandler PropertyChanged;
    }
}
