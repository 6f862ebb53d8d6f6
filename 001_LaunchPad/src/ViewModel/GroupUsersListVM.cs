/*
 * Backs a group-member panel. The constructor fetches the project's members through ApiInterface
 * and turns each one into a display entry in AllUserChatinfos. When the current user created the
 * talk, it also puts a "-1" pseudo-entry first, which acts as a delete button. UserOperation
 * handles that entry: it refetches members, lets the user pick some in a dialog, removes them on
 * the server, then drops confirmed ones from the bound list. SearchTextChanged copies nickname
 * matches into UserChatinfosPart and toggles PartUserVisibility. DeleteSignout closes or quits the
 * group after a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LaunchPad.Command;
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.Utilities;
using LaunchPad.View;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Collections.ObjectModel;

namespace LaunchPad.ViewModel
{
    public class GroupUsersListVM : NotificationObject
    {

        public ICommand UserOperation
        {
            //删除群成员
            get
            {
                // Each read of the property builds a new command. The parameter is compared as
                // text, so only "-1" (the delete entry's Userid) does anything. A null parameter
                // throws inside the try and ends in the failure tip.
                return new ParameterDelegateCommand((str) =>
                {
                    try
                    {
                        if (str.ToString() == "-1")
                        {
                            // Members are fetched again rather than reusing the constructor's
                            // list, so the dialog offers current membership.
                            AllUsers = Interface.GetProjectMembers(UserLogined.ProjectId).Items;
                            var window = new DeleteUserList();
                            var vm = new DeleteUserListVM(AllUsers);
                            vm.MainWindow = window;
                            window.DataContext = vm;
                            // Only a confirmed dialog (true) proceeds; a cancel or a null result
                            // removes nothing.
                            if (window.ShowDialog() == true)
                            {
                                List<UserChatinfos> list = new List<UserChatinfos>();
                                bool removeFailed = false;
                                // Every member picked in the dialog is removed, also one who joined
                                // after this list was built and so has no row here.
                                foreach (var item1 in vm.DelUserInfos)
                                {
                                    GroupRemoveMemberModel groupRemoveMemberModel = new GroupRemoveMemberModel();
                                    // The server's reply counts as a confirmation only when it
                                    // echoes back the same UserId that was sent.
                                    groupRemoveMemberModel.UserId = item1.WechatUsertid;
                                    groupRemoveMemberModel.GroupId = UserLogined.ProjectId;
                                    // Each member is removed on the server one call at a time;
                                    // only a member the server confirms leaves the displayed list.
                                    if (Interface.RemoveMember(groupRemoveMemberModel).UserId == item1.WechatUsertid)
                                    {
                                        // Where may match no row, or several rows sharing that id;
                                        // every match is queued.
                                        list.AddRange(AllUserChatinfos.Where(c => c.Userid == item1.WechatUsertid));
                                    }
                                    else
                                    {
                                        // A failed member does not stop the loop. The rest are
                                        // still attempted, and one tip is shown at the end however
                                        // many failed.
                                        removeFailed = true;
                                    }
                                }
                                // Removal from the bound list is done after the loop, once the
                                // server has answered for every member.
                                if (list.Count != 0)
                                {
                                    foreach (var item in list)
                                    {
                                        // Removing from the BindingList raises ListChanged, so a
                                        // bound view drops the row.
                                        AllUserChatinfos.Remove(item);
                                    }
                                }
                                if (removeFailed)
                                {
                                    new Tip("删除群成员失败，请重试").ShowAndAutoClose();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // An exception part way through the loop skips the removal step above.
                        // Members already removed on the server then stay in AllUserChatinfos.
                        new Tip("删除群成员失败，请重试").ShowAndAutoClose();
                    }

                }, null);
            }
        }
        /// <summary>
        /// 所有用户
        /// </summary>
        public BindingList<UserChatinfos> AllUserChatinfos { get; set; }
        /// <summary>
        /// 检索用户
        /// </summary>
        public List<UserDataModel> AllUsers { get; set; }

        /// <summary>
        /// 指定字符查询用户
        /// </summary>
        public DelegateCommand SearchTextChangedCommand { get; set; }

        /// <summary>
        /// 退群
        /// </summary>
        public DelegateCommand DeleteSignoutCommand { get; set; }
        public Window MainWindow { get; set; }

        /// <summary>
        /// Holds search hits. It starts non-null so SearchTextChanged can clear it before any
        /// search has run.
        /// </summary>
        private ObservableCollection<UserChatinfos> _UserChatinfosPart = new ObservableCollection<UserChatinfos>();
        public ObservableCollection<UserChatinfos> UserChatinfosPart
        {
            get { return _UserChatinfosPart; }
            set { _UserChatinfosPart = value; RaisePropertyChanged("UserChatinfosPart"); }
        }
        /// <summary>
        /// True shows the search-result list. SearchTextChanged sets it false only for empty search
        /// text.
        /// </summary>
        private bool _PartUserVisibility;
        public bool PartUserVisibility
        { get { return _PartUserVisibility; } set { _PartUserVisibility = value; RaisePropertyChanged("PartUserVisibility"); } }

        public String _WeChatSearchTxt;
        public String WeChatSearchTxt
        {
            get
            {
                return _WeChatSearchTxt;
            }

            set
            {
                _WeChatSearchTxt = value;
                RaisePropertyChanged("WeChatSearchTxt");
            }
        }
        public ApiInterface Interface { get; set; }
        public GroupUsersListVM()
        {
            try
            {
                // The commands are wired before any network call. A failed fetch below still
                // leaves working commands and a list filled only up to the failing member.
                Interface = MyServiceProvider.GetService<ApiInterface>();
                AllUsers = new List<UserDataModel>();
                AllUserChatinfos = new BindingList<UserChatinfos>();
                SearchTextChangedCommand = new DelegateCommand();
                SearchTextChangedCommand.ExecuteAction = new Action<object>(SearchTextChanged);               
                DeleteSignoutCommand = new DelegateCommand();
                DeleteSignoutCommand.ExecuteAction = new Action<object>(DeleteSignout);

                AllUsers = Interface.GetProjectMembers(UserLogined.ProjectId).Items;
                foreach (var item in AllUsers)
                {
                    UserChatinfos userChatinfos = new UserChatinfos();
                    userChatinfos.UserName = item.NickName;
                    userChatinfos.Userid = item.UserId;
                    userChatinfos.NickName = item.NickName;
                    // An empty AvatarUrl leaves Usericon unset. Null gets the placeholder
                    // resource, and any other value is loaded as an absolute URI.
                    if (item.AvatarUrl != "")
                    {
                        if (item.AvatarUrl == null)
                        {
                            userChatinfos.Usericon = MyBitmapUtils.Get("/Resources/mosheng.png", UriKind.Relative);
                        }
                        else
                        {
                            userChatinfos.Usericon = MyBitmapUtils.Get(item.AvatarUrl, UriKind.Absolute);
                        }

                    }

                    // Only the shown name is shortened; NickName keeps the full text for
                    // searching. For example "Alexander" displays as "Ale…", while a three-letter
                    // name stays as is.
                    if (!string.IsNullOrEmpty(item.NickName) && item.NickName.Length > 3)
                    {
                        userChatinfos.UserName = item.NickName.Substring(0, 3) + "…";
                    }
                    AllUserChatinfos.Add(userChatinfos);
                }

                // The delete entry is inserted at index 0 so it comes first. Its NickName "删除"
                // also makes it a search hit for that text.
                if (Interface.GetProjectTalk(UserLogined.ProjectId).Creator.UserId == UserLogined.UserID)
                {
                    UserChatinfos deleteEntry = new UserChatinfos();
                    deleteEntry.Usericon = MyBitmapUtils.Get("/Resources/shanchuchengyuan.png", UriKind.Relative);
                    deleteEntry.UserName = "删除";
                    deleteEntry.NickName = "删除";
                    deleteEntry.Userid = "-1";
                    AllUserChatinfos.Insert(0,deleteEntry);
                }           
            }
            catch (Exception)
            {
                new Tip("加载群成员失败，请重试").ShowAndAutoClose();
            }
        }
        /// <summary>
        /// 指定字符查询用户
        /// </summary>
        /// <param name="parameter"></param>
        private void SearchTextChanged(object parameter)
        {
            // Results are cleared and the list shown before filtering, so every call rebuilds the
            // hits from scratch.
            UserChatinfosPart.Clear();
            PartUserVisibility = true;
                if (WeChatSearchTxt != null)
                {
                    foreach (var member in AllUserChatinfos)
                    {
                        // string.Contains is ordinal and case-sensitive. Empty text matches every
                        // entry with a nickname, and that list is then hidden below.
                        if (member.NickName != null && member.NickName.Contains(WeChatSearchTxt))
                        {
                            // A hit already in the results ends the whole scan, not just that
                            // entry. Since the list was just cleared, this happens only if the
                            // same entry object appears twice in AllUserChatinfos.
                            if (UserChatinfosPart.Contains(member))
                            {
                                break;
                            }
                            UserChatinfosPart.Add(member);
                        }
                    }
                }
                
                // Null text leaves the result list visible and empty; only "" hides it.
                if(WeChatSearchTxt=="")
                {
                PartUserVisibility = false;
            }
        }

        /// <summary>
        /// async void because it runs as a command action; its exceptions are caught below so none
        /// escape to the caller.
        /// </summary>
        private async void DeleteSignout(object parameter)
        {
            try
            {
                // Tokken.IsOwner picks the branch: an owner closes the whole group, anyone else
                // only leaves it.
                if (Tokken.IsOwner)
                {
                    CloseGroup window = new CloseGroup();
                    if (window.ShowDialog() == true)
                    {
                        GroupCloseModel closed = await Interface.CloseGroupAsync(UserLogined.ProjectId);
                        // An empty Id marks failure. The server's error message is shown when
                        // present, otherwise the fixed fallback text.
                        if (string.IsNullOrEmpty(closed.Id))
                        {
                            new Tip(closed.ErrorMessage?.Message ?? "关闭讨论失败，请重试").ShowAndAutoClose();
                        }
                        window.Close();
                    }
                }
                else
                {
                    QuiteGroup window = new QuiteGroup();
                    if (window.ShowDialog() == true)
                    {
                        // Quitting is a blocking call made on the UI thread after the dialog
                        // returns. As with closing, an empty Id means it failed.
                        if (string.IsNullOrEmpty(Interface.QuitGroup(UserLogined.ProjectId).Id))
                        {
                            new Tip("退出讨论失败，请重试").ShowAndAutoClose();
                        }
                        window.Close();
                    }
                }
            }
            catch (Exception)
            {                
            }

        }

      
    }
}
