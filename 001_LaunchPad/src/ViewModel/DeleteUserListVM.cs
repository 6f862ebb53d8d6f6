/*
 * Builds a checkable list of chat members, lets the user search and tick them, and hands the
 * ticked ones to a DeleteUser dialog. The constructor wraps each UserDataModel in a
 * WechatUserInfo. Its OnCheckChanged callback is the only code here that adds to or removes from
 * DelUserInfos. The selection setters, PartUserInfos and RemoveUserCommand only flip
 * UserIsChecked, so DelUserInfos depends on that callback running. MainWindow must be set to the
 * window opened with ShowDialog before the delete or cancel commands run, because both set its
 * DialogResult and close it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using LaunchPad.Command;
using LaunchPad.DataModel;
using LaunchPad.Model;
using LaunchPad.Utilities;
using LaunchPad.View;


namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 删除用户
    /// </summary>
    public class DeleteUserListVM : NotificationObject
    {
        /// <summary>
        /// A new command is built on every read. The parameter's ToString is taken as a user id,
        /// and the first DelUserInfos entry with that id is unticked. The break ends the loop
        /// there, so later entries with the same id keep their state. A null parameter throws
        /// inside the try and the command then does nothing; an id with no match also changes
        /// nothing.
        /// </summary>
        public ICommand RemoveUserCommand
        {
            get
            {
                return new ParameterDelegateCommand(new Action<object>(str => {
                    try
                    {
                        string userid = str.ToString();
                        foreach (var item in this.DelUserInfos)
                        {
                            if (item.WechatUsertid == userid)
                            {
                                item.UserIsChecked = false;
                                this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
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
        /// Assigning a new list also tries to tick the current SeletedUserInfos. That is skipped
        /// when the entry is already ticked, is the logged-in user, or is already in DelUserInfos.
        /// In the last two cases the setter returns before RaisePropertyChanged, so the new list is
        /// stored without notifying the view.
        /// </summary>
        public BindingList<WechatUserInfo> PartUserInfos
        {
            get { return _PartUserInfos; }
            set
            {
                _PartUserInfos = value;
                //增加群成员，已下线
                if (!SeletedUserInfos.UserIsChecked)
                {
                    if (SeletedUserInfos.WechatUsertid == UserLogined.UserID)
                    {
                        return;
                    }
                    if (DelUserInfos.Contains(SeletedUserInfos))
                    {
                        return;
                    }
                    this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
                    SeletedUserInfos.UserIsChecked = true;
                }
                RaisePropertyChanged("PartUserInfos");
            }
        }
        /// <summary>
        /// Every member built by the constructor, with the logged-in user's entry at index 0;
        /// TextChanged searches this list.
        /// </summary>
        public BindingList<WechatUserInfo> AllUserInfos { get; set; }
        /// <summary>
        /// Members currently ticked for deletion, kept in step by each item's OnCheckChanged
        /// callback and passed to the DeleteUser dialog.
        /// </summary>
        public BindingList<WechatUserInfo> DelUserInfos { get; set; }

        public DelegateCommand TextChangedCommand { get; set; }
        public DelegateCommand DeleteUserCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }
        public Window MainWindow { get; set; }

        private WechatUserInfo _SeletedUserInfos = new WechatUserInfo();
        /// <summary>
        /// Selecting a member ticks it, unless it is null, already ticked, the logged-in user, or
        /// already in DelUserInfos. In the last two cases the setter returns before
        /// RaisePropertyChanged, so the view gets no notice of the new selection.
        /// </summary>
        public WechatUserInfo SeletedUserInfos
        {
            get { return _SeletedUserInfos; }
            set
            {
                _SeletedUserInfos = value;
                //增加群成员，已下线
                if (SeletedUserInfos != null)
                {
                    if (!SeletedUserInfos.UserIsChecked)
                    {
                        if (SeletedUserInfos.WechatUsertid == UserLogined.UserID)
                        {
                            return;
                        }
                        if (DelUserInfos.Contains(SeletedUserInfos))
                        {
                            return;
                        }
                        SeletedUserInfos.UserIsChecked = true;
                        this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
                    }
                }
                RaisePropertyChanged("SeletedUserInfos");
            }
        }

        private WechatUserInfo _SeletedPartUserInfos = new WechatUserInfo();
        /// <summary>
        /// Same rules as SeletedUserInfos, applied to a member picked from the search results; here
        /// the count text is built before UserIsChecked is set.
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
                        if (SeletedPartUserInfos.WechatUsertid == UserLogined.UserID)
                        {
                            return;
                        }
                        if (DelUserInfos.Contains(SeletedPartUserInfos))
                        {
                            return;
                        }
                        this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
                        SeletedPartUserInfos.UserIsChecked = true;
                    }
                }
                RaisePropertyChanged("SeletedPartUserInfos");
            }
        }
        /// <summary>
        /// Example: allusers A, B, C with B as the logged-in user gives AllUserInfos B, A, C once
        /// the move at the end runs. Only B gets CheckBoxIsHide false; all others keep true.
        /// </summary>
        public DeleteUserListVM(List<UserDataModel> allusers)
        {
            this.DelUserVisibility = false;
            SomethingDetails = "请选择需要删除的群成员";
            DeleteUserCommand = new DelegateCommand();
            DeleteUserCommand.ExecuteAction = new Action<object>(DeleteSelectedUsers);
            CancelCommand = new DelegateCommand();
            CancelCommand.ExecuteAction = new Action<object>(Cancel);
            TextChangedCommand = new DelegateCommand();
            TextChangedCommand.ExecuteAction = new Action<object>(TextChanged);
            AllUserInfos = new BindingList<WechatUserInfo>();
            DelUserInfos = new BindingList<WechatUserInfo>();
            // Holds the logged-in user's entry. If no item matches UserLogined.UserID, this empty
            // WechatUserInfo is what gets inserted at index 0. If several items match, the last
            // one is used.
            WechatUserInfo owner = new WechatUserInfo();
            foreach (var item in allusers)
            {
                WechatUserInfo wechatUser = new WechatUserInfo();
                wechatUser.CheckBoxIsHide = true;
                wechatUser.UserIsChecked = false;
                wechatUser.WechatUserImage = MyBitmapUtils.Get(item.AvatarUrl, UriKind.Absolute);
                wechatUser.WechatUserName = item.NickName;
                wechatUser.WechatUsertid = item.UserId;
                // Ticking adds the item once and unticking removes it. The Contains checks make a
                // repeated call with the same state do nothing, so neither duplicates nor a wrong
                // count appear.
                wechatUser.OnCheckChanged  = new Action<WechatUserInfo>(delegate(WechatUserInfo wu)
                {
                    if (wu.UserIsChecked)
                    {

                        if (!DelUserInfos.Contains(wu))
                        {
                            DelUserInfos.Add(wu);
                            this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
                        }
                    }
                    else
                    {
                        if (DelUserInfos.Contains(wu))
                        {
                            DelUserInfos.Remove(wu);
                            this.SomethingDetails = "已选择了" + this.DelUserInfos.Count.ToString() + "个群成员";
                        }
                    }
                });

                if (item.UserId == UserLogined.UserID)
                {
                    wechatUser.CheckBoxIsHide = false;
                    owner = wechatUser;
                }
                AllUserInfos.Add(wechatUser);
            }
            // Remove does nothing when owner was never added to the list, and Insert then adds it
            // fresh at the top.
            AllUserInfos.Remove(owner);
            AllUserInfos.Insert(0, owner);
        }
        /// <summary>
        /// 搜索改变，更改UI
        /// </summary>
        /// <param name="parameter"></param>
        private void TextChanged(object parameter)
        {
            // Rebuilds PartUserInfos from scratch on each change. Matching is an ordinal,
            // case-sensitive substring test, so "an" keeps "Dan" and "Ian" but not "Anna". Entries
            // with a null name are skipped. A null search leaves the results empty with the list
            // shown; an empty search matches every named entry and then hides the list.
            this.PartUserInfos.Clear();
            this.DelUserVisibility = true;
            if (SearchDelUser != null)
            {
                foreach (WechatUserInfo item in this.AllUserInfos)
                {
                    if (item.WechatUserName != null && item.WechatUserName.Contains(SearchDelUser))
                    {
                        // The results were cleared above, so this only fires when one instance
                        // appears twice in AllUserInfos. The break then ends the whole scan, not
                        // just that entry.
                        if (PartUserInfos.Contains(item))
                        {
                            break;
                        }
                        PartUserInfos.Add(item);
                    }
                }
            }
            if(SearchDelUser == "")
            {
                this.DelUserVisibility = false;
            }
        }
        /// <summary>
        /// 检查是否选中删除用户
        /// </summary>
        /// <param name="parameter"></param>
        private void DeleteSelectedUsers(object parameter)
        {
            // With nothing ticked, the command does nothing and no dialog opens.
            if(DelUserInfos.Count == 0)
            {
                return;
            }
            //弹出删除用户页面  传递值
            DeleteUser deleteuser = new DeleteUser(DelUserInfos);
            // The dialog receives the live DelUserInfos list; no copy is made here. Only a true
            // result closes this window with DialogResult true. False or null from ShowDialog
            // leaves it open with the ticks intact.
            if (deleteuser.ShowDialog() == true)
            {
                MainWindow.DialogResult = true;
                MainWindow.Close();
            }
        }
        /// <summary>
        /// 取消删除用户，关闭页面
        /// </summary>
        /// <param name="parameter"></param>
        private void Cancel(object parameter)
        {
            // WPF accepts DialogResult only on a window opened with ShowDialog, so MainWindow must
            // be that window; a null MainWindow throws here.
            MainWindow.DialogResult = false;
            MainWindow.Close();
        }
        //**********************************************属性改变回调********************************************//
        public new event PropertyChangedEventHandler PropertyChanged;
    }
}
