/*
 * Drives the main chat screen. It holds the group list (Contact_latest), the open group's messages
 * (MessageList), its members, files and tags, and the compose FlowDocument (ShowSendMessage). The
 * constructor reads the server URL, resolves the server and local-store services, sets the first
 * layout, wires the commands, opens the socket and loads every group. Choosing a row through
 * Select_Contact_latest runs OnChatSelected, which sets UserLogined.ProjectId and loads the
 * group's details and newest 15 messages; every socket handler and history loader compares message
 * group ids with that ProjectId to decide between updating the open chat and only its list row.
 * Sending shows a local echo tagged with a "PC:" temp id, which the server's copy later matches,
 * and the view hears of message changes through OnChatListChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using LaunchPad.Utilities;
using LaunchPad.Model;
using LaunchPad.View;
using LaunchPad.Command;
using System.Runtime.InteropServices;
using LaunchPad.UIUtils;
using LaunchPad.Interface;
using System.Drawing;
using LaunchPad.DataModel;
using LaunchPad.Service;
using LocalUpdater.Model;
using RestSharp;
using System.Windows.Media.Imaging;

using Newtonsoft.Json;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;
using MaterialDesignThemes.Wpf;
using GalaSoft.MvvmLight.Command;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using log4net;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// Property names reach RaisePropertyChanged as string literals throughout, so renaming a
    /// property also means changing its literal, or bindings stop updating.
    /// </summary>
    public class MainUCViewModel : NotificationObject
    {
        /// <summary>
        /// Every step sits in one try with an empty catch, so a throw at any point leaves the rest
        /// undone. If reading the server URL throws, no commands are wired, no socket is opened and
        /// no group list is loaded. Steps that use services or login state must stay after the
        /// service lookups.
        /// </summary>
        public MainUCViewModel(System.Windows.Controls.RichTextBox rtb, System.Windows.Controls.TextBlock quoteTextBlock)
        {
            try
            {
                // AppSettings returns null for a key that is not present, and ToString on that
                // null throws into the constructor's empty catch.
                this.Url = System.Configuration.ConfigurationManager.AppSettings["ServerUrl"].ToString();
                // Interface makes the server calls. groupService keeps the local copy that the
                // socket handlers update before they touch the UI.
                Interface = MyServiceProvider.GetService<ApiInterface>();
                groupService = MyServiceProvider.GetService<GroupService>();

                // Sets the first layout: logo and input area shown, XiaoYu unread dot hidden. 260
                // is the input height that every path showing the input uses, and 0 is the height
                // paired with Collapsed.
                LogoVisible = Visibility.Visible;
                ChatAreaVisible = Visibility.Visible;
                ChatAreaHeight = 260;
                SmallYuUnreadVisibility = Visibility.Hidden;
                SmallYuDescription = "小语帮你做好了体验流程，\n一起点进来看看吧~";

                // -1 leaves no row of the group list selected; the delete, quit and XiaoYu paths
                // reset to this same value.
                Select_Contact_index = -1;
                FirstVisibility = true;
                this.quoteTextBlock = quoteTextBlock;
                // Pic_Click and Screenshot insert picture containers at this box's selection, so
                // it must be the box the user types in.
                ChatRichTextBox = rtb;
                IsSmallYu = true;
                ChatListVisibility = false;
                WritetoIsHide = true;

                AllDocInfos = new BindingList<DocInfos>();
                Contact_latest = new ObservableCollection<WeChatUser>();
                AllTags = new BindingList<TagInfos>();


                AllUsers = new List<UserDataModel>();
                ReplayComment = string.Empty;
                GroupPicmodels = new List<GroupPicmodel>();
                // _me starts as a blank user; its icon is set further down from Tokken.UrlImg.
                _me = new WeChatUser();
                AllUserChatinfos = new BindingList<UserChatinfos>();
                MoreInfosConvertVisibility = false;
                AllGroupFiles = new BindingList<ProjectTalkFileModel>();
                LoginUserName = Tokken.LoginUserName;
                // ClipboardAndJoinGroup is async void: it runs until its first await and then the
                // constructor continues, so the join can finish after the group list has started
                // loading.
                ClipboardAndJoinGroup();

                string dataAddress = GlobalVariable.dataAddress;
                // When the data folder does not exist it is created; a failure to create it is
                // ignored and construction goes on.
                if (!System.IO.Directory.Exists(dataAddress))
                {
                    try
                    {
                        System.IO.Directory.CreateDirectory(dataAddress);
                    }
                    catch (Exception ex)
                    {
                        
                    }
                }
                _me.Icon = MyBitmapUtils.Get(Tokken.UrlImg, UriKind.Absolute);

                // The timer only hides the empty-message tooltip: SendCommand starts it, and
                // Timer_Elapsed stops it after one 2000 ms tick.
                timer.Interval = 2000;
                timer.Elapsed += new ElapsedEventHandler(Timer_Elapsed);
                IsChecked = true;

                SendProblemCommand = new DelegateCommand(SendProblem);
                InvitationCommand = new DelegateCommand(Invitation);
                CloseWindowCommand = new DelegateCommand(CloseWindow);
                ScreenshotCommand = new DelegateCommand(Screenshot);
                
                
                ClientShareCommand = new DelegateCommand(ClientShare);
                AppletsShareCommand = new DelegateCommand(AppletsShare);
                DeleteSignoutCommand = new DelegateCommand(DeleteSignout);
                TextChangedCommand = new DelegateCommand(TextChanged);
                SearchTextChangedCommand = new DelegateCommand(SearchTextChanged);
                SwitchWeixinIsClickCommand = new DelegateCommand(SwitchWeixinIsClick);
                AddGroupFileCommand = new DelegateCommand(AddGroupFile);
                CreateTagCommand = new DelegateCommand(CreateTag);
                OpenUserListCommand = new DelegateCommand(OpenUserList);
                EditGroupInfoCommand = new DelegateCommand(EditGroupInfo);
                SmallYuCommand = new DelegateCommand(SmallYu);
                DwgListShowCommand = new DelegateCommand(DwgListShow);
                
                // BuildSocket registers its handlers only after its connection await completes, so
                // no handler in this class receives events pushed before that point.
                BuildSocket();
                
                // IsInit is set before the group list arrives, because LoadAllGroupList is async
                // void and fills Contact_latest only after its awaits.
                IsInit = true;
                LoadAllGroupList();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Used with every GetHbitmap call in this class. The handle from GetHbitmap belongs to the
        /// caller and stays allocated until it is deleted here.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        public string Url { get; set; }
        private ApiInterface Interface { set; get; }
        private GroupService groupService { set; get; }
        public System.Windows.Window MainWindow { get; set; }
        public DelegateCommand SendProblemCommand { get; set; }

        public DelegateCommand OpenLightweightCommand { get; set; }
        public DelegateCommand CloseWindowCommand { get; set; }
        public DelegateCommand ScreenshotCommand { get; set; }
        public DelegateCommand DwgListShowCommand { get; set; }
        public DelegateCommand TextChangedCommand { get; set; }
        public DelegateCommand SearchTextChangedCommand { get; set; }

        public DelegateCommand DeleteSignoutCommand { get; set; }
        //分享
        public BindingList<UserChatinfos> AllUserChatinfos { get; set; }
        public List<UserDataModel> AllUsers { get; set; }
        public BindingList<ProjectTalkFileModel> AllGroupFiles { get; set; }
        public DelegateCommand InvitationCommand { get; set; }
        public DelegateCommand ClientShareCommand { get; set; }
        public DelegateCommand AppletsShareCommand { get; set; }
        public DelegateCommand DingShowCommand { get; set; }
        public DelegateCommand SwitchWeixinIsClickCommand { get; set; }
        public DelegateCommand AddGroupFileCommand { get; set; }
        public DelegateCommand CreateTagCommand { get; set; }
        public DelegateCommand OpenUserListCommand { get; set; }
        public DelegateCommand NextPicCommand { get; set; }
        public DelegateCommand PreviousPicCommand { get; set; }
        public DelegateCommand EditGroupInfoCommand { get; set; }
        public DelegateCommand SmallYuCommand { get; set; }



        public List<GroupPicmodel> GroupPicmodels { get; set; }

        /// <summary>
        /// Holds the view model of the ProblemView most recently opened by SendProblem or
        /// EditGroupInfo; each open replaces it.
        /// </summary>
        public ProblemViewVM problemViewVM;
        private System.Windows.Controls.UserControl emojiList;
        public System.Windows.Controls.RichTextBox ChatRichTextBox;
        private System.Windows.Controls.TextBlock quoteTextBlock;




        #region 智能标签
        /// <summary>
        /// OnChatSelected and SmallYu assign a fresh list instead of clearing the old one, so the
        /// setter raises AllTags and bound controls switch to the new instance.
        /// </summary>
        public BindingList<TagInfos> AllTags
        {
            get { return this._AllTags; }

            set
            {
                this._AllTags = value;

                RaisePropertyChanged("AllTags");
            }
        }
        #endregion

        #region 任务书&文件
        public BindingList<DocInfos> AllDocInfos { get; set; }
        #endregion 

        #region  组件方法

        /// <summary>
        /// Expression-bodied, so each read of Forward builds a new command. The parameter is cast
        /// to a string and passed to the InvitationInfo dialog; any failure, including a parameter
        /// of another type, is swallowed.
        /// </summary>
        public ICommand Forward => new ParameterDelegateCommand(str =>
        {
            try
            {
                InvitationInfo invitationInfo = new InvitationInfo((String)str);
                invitationInfo.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        });
        public ICommand FileOpen => new ParameterDelegateCommand(str =>
        {
            try
            {
                // A parameter of another type throws InvalidCastException into the catch; a null
                // parameter casts without error and returns here.
                GroupAttachModel attachModel = (GroupAttachModel)str;
                if (attachModel == null)
                {
                    return;
                }

                // picView is a shared viewer. It gets the main window as owner before ViewFile, so
                // it opens attached to this window.
                ViewUtils.picView.Owner = this.MainWindow;
                ViewUtils.ViewFile(attachModel);
            }
            catch (Exception e1)
            {
                
            }

        });



        public ICommand UserOperation => new ParameterDelegateCommand(str =>
        {
            try
            {
                string str1 = str.ToString();

                // Only "-1" is handled; any other parameter value does nothing.
                if (str1 == "-1") //成员管理
                {
                    DeleteUserList deleteUserList = new DeleteUserList();

                    DeleteUserListVM deleteUserListVM =
                        new DeleteUserListVM(AllUsers);
                    deleteUserListVM.MainWindow = deleteUserList;
                    deleteUserList.DataContext = deleteUserListVM;
                    bool? g = deleteUserList.ShowDialog();
                    // Casting the nullable dialog result throws if it is null, and the outer catch
                    // absorbs that.
                    if ((bool)g == true)
                    {
                        List<UserChatinfos> deluserls = new List<UserChatinfos>();
                        // For each chat member whose id matches a user picked for removal, the
                        // server removal is requested for the open group and the row is collected.
                        // Rows are removed only after both loops, because removing from
                        // AllUserChatinfos while enumerating it would throw.
                        foreach (var item in AllUserChatinfos)
                        {
                            foreach (var item1 in deleteUserListVM.DelUserInfos)
                            {
                                if (item.Userid == item1.WechatUsertid)
                                {
                                    GroupRemoveMemberModel groupRemove = new GroupRemoveMemberModel();
                                    groupRemove.UserId = item.Userid;
                                    groupRemove.GroupId = UserLogined.ProjectId;
                                    // The call's result is not inspected, so the local row is
                                    // removed whether or not the server accepted the removal.
                                    this.Interface.RemoveMember(groupRemove);


                                    deluserls.Add(item);
                                }
                            }
                        }

                        if (deluserls.Count != 0)
                        {
                            foreach (var item in deluserls)
                            {
                                AllUserChatinfos.Remove(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        });


        #endregion
        #region  搜索框
        public string WeChatSearchTxt
        {
            get => _WeChatSearchTxt;
            set
            {
                _WeChatSearchTxt = value;
                RaisePropertyChanged("WeChatSearchTxt");
            }
        }
        public Visibility ChatAreaVisible
        {
            get => _ChatAreaVisible;
            set
            {
                _ChatAreaVisible = value;
                RaisePropertyChanged("ChatAreaVisible");
            }
        }
        public int ChatAreaHeight
        {
            get => _ChatAreaHeight;
            set
            {
                _ChatAreaHeight = value;
                RaisePropertyChanged("ChatAreaHeight");
            }
        }
        public string SmallYuDescription
        {
            get => _SmallYuDescription;
            set
            {
                _SmallYuDescription = value;
                RaisePropertyChanged("SmallYuDescription");
            }
        }
        public Visibility SmallYuUnreadVisibility
        {
            get => _SmallYuUnreadVisibility;
            set
            {
                _SmallYuUnreadVisibility = value;
                RaisePropertyChanged("SmallYuUnreadVisibility");
            }
        }

        public ImageSource GroupPic
        {
            get => _GroupPic;
            set
            {
                _GroupPic = value;
                RaisePropertyChanged("GroupPic");
            }
        }
        /// <summary>
        /// Also copies the value into Tokken.IsOwner, so code that reads it there sees the same
        /// owner flag.
        /// </summary>
        public bool IsOwner
        {
            get => _IsOwner;
            set
            {
                _IsOwner = value;
                Tokken.IsOwner = value;
                RaisePropertyChanged("IsOwner");
            }
        }
        public Visibility TitleVisible
        {
            get => _TitleVisible;
            set
            {
                _TitleVisible = value;
                RaisePropertyChanged("TitleVisible");
            }
        }
        public Visibility LogoVisible
        {
            get => _LogoVisible;
            set
            {
                _LogoVisible = value;
                RaisePropertyChanged("LogoVisible");
            }
        }

        public string ChatSearchTxt //群聊界面搜索框
        {
            get => _ChatSearchTxt;
            set
            {
                _ChatSearchTxt = value;
                RaisePropertyChanged("ChatSearchTxt");
            }
        }

        public string GroupDescribe //点击群聊详情描述
        {
            get => _GroupDescribe;
            set
            {
                _GroupDescribe = value;
                RaisePropertyChanged("GroupDescribe");
            }
        }

        public string GroupOwnerName //点击群聊详情创建人
        {
            get => _GroupOwnerName;
            set
            {
                _GroupOwnerName = value;
                RaisePropertyChanged("GroupOwnerName");
            }
        }

        public string GroupCreatetime //点击群聊详情创建日期
        {
            get => _GroupCreatetime;
            set
            {
                _GroupCreatetime = value;
                RaisePropertyChanged("GroupCreatetime");
            }
        }

        #region  单张图片视图
        
        public bool FileIsHide
        {
            get => _FileIsHide;
            set
            {
                _FileIsHide = value;
                RaisePropertyChanged("FileIsHide");
            }
        }

        #endregion


        #region 发送对象

        public bool WritetoIsHide
        {
            get => _WritetoIsHide;
            set
            {
                _WritetoIsHide = value;
                RaisePropertyChanged("WritetoIsHide");
            }
        }

        #endregion

        #region 讨论组-工具栏-微信通知

        public bool SwitchWeixin
        {
            get => _SwitchWeixin;
            set
            {
                _SwitchWeixin = value;
                RaisePropertyChanged("SwitchWeixin");
            }
        }

        public UserChatinfos SeletedUserInfo
        {
            get => _SeletedUserInfo;
            set
            {
                _SeletedUserInfo = value;
                RaisePropertyChanged("SeletedUserInfo");
            }
        }

        public ChatMsg SeletedMessage
        
        {
            get => _SeletedMessage;
            set
            {
                _SeletedMessage = value;
                RaisePropertyChanged("SeletedMessage");
            }
        }
        #endregion

        #region 装饰批注-确定

        public bool MoreInfosConvertVisibility
        {
            get => _MoreInfosConvertVisibility;
            set
            {
                _MoreInfosConvertVisibility = value;
                RaisePropertyChanged("MoreInfosConvertVisibility");
            }
        }

        #endregion

        #endregion
        #region 讨论组
        public bool FirstVisibility
        {
            get => _FirstVisibility;
            set
            {
                _FirstVisibility = value;
                RaisePropertyChanged("FirstVisibility");
            }
        }

        public ObservableCollection<WeChatUser> Contact_latest
        {
            get => _Contact_latest;
            set
            {
                _Contact_latest = value;
                RaisePropertyChanged("Contact_latest");
            }
        }

        /// <summary>
        /// Holds real messages and display-only rows (time separators and join, leave and revoke
        /// notices with MessageType.OnlyDisplay), oldest first in display order.
        /// </summary>
        public ObservableCollection<ChatMsg> MessageList { get; set; } =
            new ObservableCollection<ChatMsg>();

        private bool _isChecked = true;
        /// <summary>
        /// When false, assigning Select_Contact_latest updates the selection and label without
        /// calling OnChatSelected. OnMessageCreated turns it off around reselecting the top row, so
        /// a new message does not reload the whole chat.
        /// </summary>
        private bool TriggerGroupSelected = true;
        public Visibility Tootip_Visibility
        {
            get => this.tootip_Visibility;
            set
            {
                this.tootip_Visibility = value;
                this.RaisePropertyChanged("Tootip_Visibility");
            }
        }
        public System.Windows.Visibility PlusButtonVisibility
        {
            get => this._PlusButtonVisibility;
            set
            {
                this._PlusButtonVisibility = value;
                this.RaisePropertyChanged("PlusButtonVisibility");
            }
        }
        public System.Windows.Visibility PicButtonVisibility
        {
            get => this._PicButtonVisibility;
            set
            {
                this._PicButtonVisibility = value;
                this.RaisePropertyChanged("PicButtonVisibility");
            }
        }
        public bool ChatListVisibility
        {
            get => this._ChatListVisibility;
            set
            {
                this._ChatListVisibility = value;
                this.RaisePropertyChanged("ChatListVisibility");
            }
        }
        public bool ProIsnullVisibility
        {
            get => this._ProIsnullVisibility;
            set
            {
                this._ProIsnullVisibility = value;
                this.RaisePropertyChanged("ProIsnullVisibility");
            }
        }
        public string Messagetext
        {
            get => this._Messagetext;
            set
            {
                this._Messagetext = value;
                this.RaisePropertyChanged("Messagetext");
            }
        }
        public string AllChat
        {
            get => this._AllChat;
            set
            {
                this._AllChat = value;
                this.RaisePropertyChanged("AllChat");
            }
        }

        //从剪贴板读取邀请码并加入讨论组
        private async void ClipboardAndJoinGroup()
        {
            // Any failure ends in the empty catch, for example the clipboard being held by another
            // process or GetData returning null.
            try
            {
                System.Windows.IDataObject dataObject = System.Windows.Clipboard.GetDataObject();
                if (dataObject.GetDataPresent(System.Windows.DataFormats.Text))
                {
                    string clipText = (string)dataObject.GetData(System.Windows.DataFormats.Text);
                    // An empty string returns here, before Substring would be called with index
                    // -1.
                    if (clipText == "")
                    {
                        return;
                    }

                    // Only text whose last character is "=" is treated as an invitation code;
                    // other clipboard text is left alone.
                    if (clipText.Substring(clipText.Length - 1, 1) == "=")
                    {
                        // A result of string.Empty counts as "not a code", so no join is
                        // attempted.
                        string guidtext = EncryptUtils.AESDecrypt(clipText);
                        if (guidtext != string.Empty)
                        {
                            await this.Interface.JoinInGroupAsync(guidtext);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //构建websocket连接
        private async void BuildSocket()
        {
            // The connection is awaited first, so every handler below is registered on a live
            // connection. The handlers wrap changes to bound collections in Dispatcher.Invoke,
            // because WPF lets a bound ObservableCollection be changed only on the thread that
            // owns it.
            await SocketService.BuildConnection();

            SocketService.OnGroupCreated(info =>
            {
                //更新本地数据库
                groupService.AddGroup(info);

                //添加群组到界面
                AddToChatList(info,true);

                //选中该群组
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // AddToChatList with insertToTop placed the new group at index 0, so First()
                    // is that group. Assigning it runs OnChatSelected, and then the view is told
                    // that the group list changed.
                    Select_Contact_latest = Contact_latest.First();
                    OnGroupListChanged(null);
                });
            });

            SocketService.OnGroupUpdated(prj =>
            {
                //更新本地数据库
                groupService.AddGroup(prj);

                WeChatUser item =
                   Contact_latest.FirstOrDefault(c => (c.Projectid == prj.Id));

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (item != null)
                    {
                        // The old row is dropped and a new one is built from the update, so name,
                        // description, files and closed state all come from prj. The new row goes
                        // to index 0, and index 0 is selected.
                        Contact_latest.Remove(item);
                    }

                    //添加群组到界面
                    AddToChatList(prj, true);

                    Select_Contact_index = 0;
                });

            });

            SocketService.OnGroupDeleted(prj =>
            {
                //更新本地数据库
                groupService.RemoveGroup(prj.Id.ToString());

                var groupItem =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == prj.Id.ToString()));
                // A group without a row in the visible list, for example one hidden by a search
                // filter, is removed from the local store only.
                if (groupItem == null)
                {
                    return;
                }

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Resets the chat pane to its empty state. Compose text, members, files and
                    // messages are cleared; the input is collapsed with height 0; no row is
                    // selected; the title is hidden and the logo shown. Then the row is removed.
                    ShowSendMessage.Blocks.Clear();
                    AllUserChatinfos.Clear();
                    AllGroupFiles.Clear();
                    MessageList.Clear();
                    FirstVisibility = true;
                    ChatAreaVisible = Visibility.Collapsed;
                    ChatAreaHeight = 0;
                    Select_Contact_index = -1;
                    TitleVisible = Visibility.Collapsed;
                    LogoVisible = Visibility.Visible;
                    Contact_latest.Remove(groupItem);
                });

                
            });

            SocketService.OnGroupJoined(prj =>
            {

                // A row already in the list means another user joined a group the current user is
                // in. No row means the current user was added to a new group.
                WeChatUser item =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == prj.Id.ToString()));

                // Runs on a pool thread, so the server calls in the second branch do not block the
                // socket callback; list changes still go through Dispatcher.Invoke.
                Task.Run(async () =>
                {
                    if (item != null)//被节点加到群组
                    {
                        //更新本地数据库
                        groupService.AddGroupUser(prj.User, prj.Id.ToString());

                        // AllUsers is the member list of the open group, so this count reflects
                        // that group and not necessarily prj.
                        ProMembers = AllUsers.Count.ToString() + "人";

                        // The index is taken before Invoke, and Move then brings the row to the
                        // top.
                        int index = Contact_latest.IndexOf(item);

                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            Contact_latest.Move(index, 0); //刷新记录位置

                            // For the open group, a notice line "… 加入了讨论组" is appended. For any
                            // other group the row is selected, which runs OnChatSelected and opens
                            // it.
                            if (Model.UserLogined.ProjectId == item.Projectid)
                            {
                                string str = prj.User.NickName  + " 加入了讨论组";
                                MessageList.Add(new ChatMsg() {AttachModel = new DisplayMessageModel(str)});
                                OnChatListChanged(null);
                            }
                            else
                            {
                                Select_Contact_latest = item; //选中该记录
                            }
                        });




                    }
                    else //自己被加到群
                    {
                        // Fetches the group's details and members from the server and stores every
                        // member locally, then adds and selects the row; the group itself is
                        // stored last.
                        GroupModel prjInfo = await Interface.GetProjectTalkAsync(prj.Id.ToString());
                        GroupUsersModel users = Interface.GetProjectMembers(prj.Id.ToString());
                        ProMembers = users.Items.Count.ToString() + "人";
                        foreach (var item1 in users.Items)
                        {
                            groupService.AddGroupUser(item1, prj.Id.ToString());
                        }

                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            AddToChatList(prjInfo,true);
                            Select_Contact_latest = Contact_latest.First();
                        });

                        //添加到数据库
                        groupService.AddGroup(prjInfo);
                    }
                });

            });

            SocketService.OnGroupQuited(prj =>
            {
                WeChatUser item =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == prj.Id.ToString()));
                if (item == null)
                {
                    return;
                }

                // The user is looked up before RemoveGroupUser, so the notice below can still show
                // the nickname.
                UserDataModel user = AllUsers.FirstOrDefault(c => c.UserId == prj.UserId);

                groupService.RemoveGroupUser(prj.UserId, prj.Id.ToString());

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // When the current user is the one who left, the row and the local group and
                    // member records are removed; the chat pane is reset only if that group was
                    // open.
                    if (prj.UserId == Model.UserLogined.UserID) //接收到自己退出
                    {
                        Contact_latest.Remove(item);
                        //更新本地数据库
                        groupService.RemoveGroup(prj.Id.ToString());
                        groupService.ClearGroupUsers(prj.Id.ToString());

                        if (prj.Id.ToString() == Model.UserLogined.ProjectId)
                        {
                            ShowSendMessage.Blocks.Clear();
                            AllUserChatinfos.Clear();
                            AllGroupFiles.Clear();
                            MessageList.Clear();
                            FirstVisibility = true;
                            ChatAreaVisible = Visibility.Collapsed;
                            ChatAreaHeight = 0;
                            Select_Contact_index = -1;
                            TitleVisible = Visibility.Collapsed;
                            LogoVisible = Visibility.Visible;
                        }
                    }
                    else if (prj.Id.ToString() == Model.UserLogined.ProjectId && user != null)
                    {
                        // A notice about another user leaving is added only when their group is
                        // open and their nickname is known from AllUsers.
                        ChatMsg mes = new ChatMsg();
                        mes.AttachModel = new DisplayMessageModel($"{user.NickName} 退出了群组");
                        MessageList.Add(mes);

                        ProMembers = AllUsers.Count.ToString() + "人";
                        OnChatListChanged(null);
                    }
                });
            });

            SocketService.OnGroupClosed(prj =>
            {
                WeChatUser item =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == prj.Id));

                // The local store marks the group closed even when the group has no visible row.
                groupService.CloseGroup(prj.Id);

                if (item != null)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // The row is greyed with the gray bitmaps, flagged IsQuit and its close
                        // button disabled.
                        item.ClosrButtonenable = false;
                        item.IsQuit = true;
                        item.ClosrButtonenable = false;
                        item.GroupPic = MyBitmapUtils.DefaultGroupgrayBitmap;
                        item.SendOtherPic = MyBitmapUtils.DefaultGroupsendgrBitmap;

                        if (prj.Id.ToString() == Model.UserLogined.ProjectId)
                        {

                            // For the open group the input area is hidden. The bottom margin of
                            // -240 and the height of 0 go together; OnChatSelected uses the same
                            // values for a closed group.
                            ScrollMargin = new Thickness(0, 0, 10, -240);
                            ChatAreaVisible = Visibility.Collapsed;
                            ChatAreaHeight = 0;//已关闭无法写入
                            IsOwner = false;
                        }

                        // The closed group moves to the top of the list.
                        int index = Contact_latest.IndexOf(item);
                        Contact_latest.Move(index, 0); //刷新记录位置
                    });
                }
               

            });


            SocketService.OnGroupUserRemoved(prj =>
            {
                string groupId = prj.groupId.ToString();
                WeChatUser item =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == groupId));
                if (item == null)
                {
                    return;
                }

                // Read before RemoveGroupUser, so the nickname is still available for the notice.
                UserDataModel model = groupService.GetGroupUser(prj.groupId.ToString(), prj.UserId);

                groupService.RemoveGroupUser(prj.UserId, prj.groupId.ToString());

                // When the current user is the one removed, the group and its members are deleted
                // locally, a tip is shown, the row is removed and the first remaining row is
                // selected, which opens it. With an empty list nothing is selected.
                if (prj.UserId == Model.UserLogined.UserID) //接收自己被移除
                {
                    //更新本地数据库
                    groupService.RemoveGroup(prj.groupId.ToString());
                    groupService.ClearGroupUsers(prj.groupId.ToString());

                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        TipUIUtils.ShowAndAutoHide($"你已从讨论组 {item.ShowName} 被移除");
                        Contact_latest.Remove(item);
                        if (Contact_latest.Count > 0)
                        {
                            Select_Contact_latest = Contact_latest.First();
                        }
                    });
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Recounted from AllUsers, the member list of the open group.
                        ProMembers = AllUsers.Count.ToString() + "人";

                        if (prj.groupId.ToString() == Model.UserLogined.ProjectId && model != null)
                        {
                            string str = $"{model.NickName} 被管理员移除了讨论组";
                           
                            MessageList.Add(new ChatMsg() { AttachModel = new DisplayMessageModel(str) }); //通知列表更新
                            OnChatListChanged(null);
                        }
                    });
                }
            });

            SocketService.OnMessageCreated(res =>
            {
                //更新本地数据库
                groupService.UpdateGroup(res.GroupId);

                
                //自己发的消息
                if (res.MessageTempId != null && res.MessageTempId.Contains("PC") &&
                    MessageList.FirstOrDefault(c => c.AttachModel != null && c.AttachModel.MessageTempId == res.MessageTempId) !=null)
                {
                    // A message whose temp id contains "PC" and matches a row in MessageList is
                    // the server copy of this client's own send. SendMyMessage already shows it
                    // and replaces its model with the send result, so here the row is only moved
                    // to the top and the handler returns.
                    WeChatUser weChat1 =
                        Contact_latest.FirstOrDefault(
                            c => (c.Projectid == res.GroupId));
                    int index = Contact_latest.IndexOf(weChat1);
                    // A row already at index 0 needs no move, and messages created by XiaoYu leave
                    // the list order unchanged.
                    if (index != 0 && !res.Creator.IsXiaoYu) //小语消息不用刷新群顺序
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            Contact_latest.Move(index, 0); //刷新记录位置
                        });
                    }
                    return;
                }

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // While the main window is minimized, its taskbar button flashes. FLASHW_TRAY
                    // flashes the button and FLASHW_TIMERNOFG keeps flashing until the window
                    // comes to the foreground, with 500 ms between flashes.
                    if (MainWindow.WindowState == WindowState.Minimized)
                    {
                        FLASHWINFO fI = new FLASHWINFO();
                        fI.cbSize = (uint) Marshal.SizeOf(fI);            //闪烁窗口的大小
                        fI.hwnd = new WindowInteropHelper(MainWindow).Handle;                   //需要闪烁的窗口句柄
                        fI.uCount = 700;                                      //闪烁的次数
                        fI.dwTimeout = 500;                                 //闪烁的频度 毫秒
                        fI.dwFlags = PInvoke.FLASHW_TRAY | PInvoke.FLASHW_TIMERNOFG; //windows中定义的闪烁类型
                        PInvoke.FlashWindowEx(ref fI);
                    }
                });

                // A XiaoYu message for the XiaoYu group sets IsXiaoyuHasNew. If that group is
                // open, the message is appended and the handler ends; otherwise the unread dot is
                // shown and the row lookup below continues.
                if (res.Creator.IsXiaoYu && res.GroupId == Model.UserLogined.XiaoYuId)
                {
                    IsXiaoyuHasNew = true;
                    if (Model.UserLogined.ProjectId == Model.UserLogined.XiaoYuId)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            MessageList.Add(new ChatMsg {AttachModel = res});
                            OnChatListChanged(null);
                        });
                        return;
                    }
                    else
                    {
                        SmallYuUnreadVisibility = Visibility.Visible;
                    }
                }

                var groupId = res.GroupId;
                WeChatUser weChat =
                    Contact_latest.FirstOrDefault(c => (c.Projectid == res.GroupId));
                // Messages for groups without a visible row stop here.
                if (weChat == null)
                {
                    return;
                }

                if (groupId == Model.UserLogined.ProjectId) //新消息来自当前选中界面
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // With an empty list, no separator is considered. Otherwise mincount is
                        // the absolute gap in minutes between the new message and the last row,
                        // and count is the number of days from the last row's date to today.
                        // Example: last row at 10:00 today and the new message at 10:07 give
                        // mincount 7 and count 0, so a separator "10:07" is added. At exactly 5
                        // minutes neither branch applies, and when the last row is from an earlier
                        // day neither branch sets a label here.
                        if (MessageList.Count != 0)
                        {
                            ChatMsg timeSeparator = new ChatMsg();

                            //增加时间列
                            DateTime dt2 = MessageList.Last().AttachModel.CreationTime;
                            int mincount1 = Math.Abs(MinDiff(res.CreationTime, dt2));
                            int count1 = Math.Abs(DateDiff(dt2, DateTime.Now));

                            if (mincount1 < 5 && count1 == 0)
                            {
                                timeSeparator.TimeIsHide = false;
                            }
                            else if (mincount1 > 5 && count1 == 0)
                            {
                                timeSeparator.Everychattime = $"{res.CreationTime.ToString("t")}";
                                timeSeparator.TimeIsHide = true;
                                timeSeparator.StackPaneIsHide = false;
                            }

                            // Only a separator with TimeIsHide set is added; it becomes a
                            // display-only row whose content is the label.
                            if (timeSeparator.TimeIsHide)
                            {
                                timeSeparator.AttachModel = new MessageModel();
                                timeSeparator.AttachModel.Content = timeSeparator.Everychattime;
                                timeSeparator.AttachModel.MessageType = MessageType.OnlyDisplay;
                                MessageList.Add(timeSeparator);
                            }

                        }

                        // After the append, the view is notified and the row moves to the top. The
                        // row is then reselected with TriggerGroupSelected off, so OnChatSelected
                        // does not reload the open chat.
                        MessageList.Add(new ChatMsg {AttachModel = res});
                        OnChatListChanged(null);

                        int index = Contact_latest.IndexOf(weChat);
                        Contact_latest.Move(index, 0); //刷新记录位置

                        TriggerGroupSelected = false;
                        Select_Contact_latest = Contact_latest[0];
                        TriggerGroupSelected = true;
                    });
                }
                else //消息来自其他框口
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        // ChatCount keeps the exact unread number. UnReadCount shows it as text up
                        // to 99 and as "99+" from 100 on, and the row moves to the top.
                        weChat.ChatCount += 1;
                        if (weChat.ChatCount > 99)
                        {
                            weChat.UnReadCount = "99+";
                        }
                        else
                        {
                            weChat.UnReadCount = weChat.ChatCount.ToString();
                        }

                        int index = Contact_latest.IndexOf(weChat);
                        Contact_latest.Move(index, 0); //刷新记录位置
                    });
                }
            });

            SocketService.OnMessageUpdated(updatedMessage =>
            {
                // Only edits to messages of the open group are applied. The matching row gets the
                // new model and is passed to OnChatListChanged, so the view can refresh that row.
                if (updatedMessage.GroupId != Model.UserLogined.ProjectId)
                {
                    return;
                }

                ChatMsg mes =
                    MessageList.FirstOrDefault(c => (c.AttachModel.Id == updatedMessage.Id));
                if (mes != null)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        mes.AttachModel = updatedMessage;
                        OnChatListChanged(mes);
                    });
                }
            });

            SocketService.OnMessageRovoked(revokedMessage =>
            {
                try
                {
                    // A revoked message keeps its row, but its model becomes a display-only line.
                    // For the current user's own message the text is "你删除了一条消息"; for anyone else,
                    // the sender's nickname from AllUsers goes in front.
                    ChatMsg chat = MessageList.FirstOrDefault(c => c.AttachModel.Id == revokedMessage.Id);
                    if (chat == null)
                    {
                        return;
                    }

                    string strMessage = "你删除了一条消息";
                    if (chat.AttachModel.Creator.UserId != Model.UserLogined.UserID)
                    {
                        var user = AllUsers.FirstOrDefault(c => c.UserId == chat.AttachModel.Creator.UserId);
                        strMessage = $"{user.NickName} : 删除了一条消息";
                    }

                    MessageModel mm = new MessageModel
                    {Content = strMessage, MessageType = MessageType.OnlyDisplay};
                    System.Windows.Application.Current.Dispatcher.Invoke(() => chat.AttachModel = mm);
                }
                catch (Exception ex)
                {
                    
                }
            });

            SocketService.OnGroupFileTransformed(talkTransformResult =>
            {
                WeChatUser item =
                    Contact_latest.Where(a => a.Projectid == talkTransformResult.GroupId.ToString())
                        .FirstOrDefault();
                if (item == null)
                {
                    return; //说明转化资源不属于返回的记录
                }

                // The transformed file is looked up by document id in the row's own file list; a
                // file not in that list is ignored.
                ProjectTalkFileModel model =
                    item.AllGroupFiles.FirstOrDefault(c => (c.DocumentId == talkTransformResult.Fileinfo.Id));
                if (model == null)
                {
                    return;
                }

                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // The file entry's thumbnail, transformed flag, result key and attach model
                    // are updated in place, on the UI thread because the entry is bound.
                    model.ThumbnailUrl = MyBitmapUtils.Get(talkTransformResult.Fileinfo.RealDisplayPath, UriKind.Absolute);
                    model.IsTransformation = true;
                    model.TransformResultObjectKey = talkTransformResult.Fileinfo.TransformResultObjectKey;
                    model.AttachModel = talkTransformResult.Fileinfo;

                    if (Model.UserLogined.ProjectId == item.Projectid)
                    {
                        AllGroupFiles.Add(model); //任务文件

                        ProjectTalkFileModel oldfileModel =
                            AllGroupFiles.FirstOrDefault(c => (c.DocumentId == talkTransformResult.Fileinfo.Id));
                        if (oldfileModel != null)
                        {
                            AllGroupFiles.Remove(oldfileModel); //移除旧的
                        }

                        item.AllGroupFiles.Add(model); //文件覆盖

                        ProjectTalkFileModel removefileModel = item.AllGroupFiles.FirstOrDefault(c => c.DocumentId == talkTransformResult.Fileinfo.Id);
                        if (removefileModel != null)
                        {
                            item.AllGroupFiles.Remove(removefileModel); //移除旧的
                        }
                    }
                });
            });

            SocketService.OnMessageFileTransformed(talkTransformResult =>
            {
                // Only messages of the open group are updated. The static LockObj serialises
                // concurrent calls, so two rebuilds of the same message cannot interleave.
                if (talkTransformResult.GroupId.ToString() != Model.UserLogined.ProjectId)
                {
                    return;
                }

                lock (LockObj)
                {
                    ChatMsg item = MessageList.FirstOrDefault(
                        c => (c.AttachModel.Id == talkTransformResult.MessageId.ToString()));
                    if (item == null)
                    {
                        return; //说明转化资源不属于消息列表文件
                    }
                    
                    if (item.AttachModel.FileInfos.FirstOrDefault(c => (c.Id == talkTransformResult.Fileinfo.Id)) == null)
                    {
                        return; //消息受到消息附件中不存在文件时丢弃，请求结果未及时返回时，发生了切换窗口事件
                    }

                    // Builds the new file list with the transformed file first and the other files
                    // after it in their old order. Example: files A, B, C with B transformed
                    // become B', A, C.
                    List<GroupAttachModel> gm = item.AttachModel.FileInfos;
                    List<GroupAttachModel> newgm = new List<GroupAttachModel> {talkTransformResult.Fileinfo};
                    foreach (var g in gm)
                    {
                        if (g.Id != talkTransformResult.Fileinfo.Id)
                        {
                            newgm.Add(g);
                        }
                    }

                    // A new MessageModel replaces the old one instead of FileInfos being edited in
                    // place, which gives the row a new AttachModel. Only the listed properties are
                    // copied; any other property of the old model, such as MessageTempId, is not
                    // carried over.
                    item.AttachModel = new MessageModel
                    {
                        Id = item.AttachModel.Id,
                        ToReplyMessageId = item.AttachModel.ToReplyMessageId,
                        Content = item.AttachModel.Content,
                        GroupId = item.AttachModel.GroupId,
                        ReplyMessage = item.AttachModel.ReplyMessage,
                        IsDrawingPin = item.AttachModel.IsDrawingPin,
                        MessageType = item.AttachModel.MessageType,
                        ReplyCount = item.AttachModel.ReplyCount,
                        PdfTagId = item.AttachModel.PdfTagId,
                        Creator = item.AttachModel.Creator,
                        CreationTime = item.AttachModel.CreationTime,
                        FileInfos = newgm
                    }; //更新MesageList
                }
            });
        }

        public async void GongZhongHaoTip()
        {
            // The body runs at most once per session, because IsSubscribe is set to true at the
            // end whether or not the dialog was shown.
            if (!CurrentLoginInfo.IsSubscribe)
            {
                // GZH.json is read from the working directory and holds the time the dialog was
                // last shown.
                string json = File.ReadAllText("GZH.json");
                GzhInfo gzhtime = JsonConvert.DeserializeObject<GzhInfo>(json);
                if (gzhtime != null)
                {
                    // DateDiff compares calendar dates only, so the dialog comes back on the next
                    // calendar day however few hours have passed. Example: shown at 23:50 and
                    // checked at 00:10 the next day gives 1, so the dialog is shown again and the
                    // file is rewritten with the current time.
                    int count = DateDiff(gzhtime.Time, DateTime.Now);
                    if (count >= 1)
                    {
                        Officialaccount gzhView = new Officialaccount();
                        gzhView.ShowDialog();

                        GzhInfo shownInfo = new GzhInfo()
                        {
                            Time = System.DateTime.Now
                        };
                        string strJson = JsonConvert.SerializeObject(shownInfo);
                        System.IO.File.WriteAllText("GZH.json", strJson);
                    }
                }

                CurrentLoginInfo.IsSubscribe = true;
            }
        }

        public async void OnChatSelected()
        {
            try
            {
                // Buttons and title are first set for a group chat. A null or non-WeChatUser
                // selection then switches back to the plus button and stops.
                PlusButtonVisibility = Visibility.Collapsed;
                PicButtonVisibility = Visibility.Visible;
                TitleVisible = Visibility.Visible;
                LogoVisible = Visibility.Collapsed;


                WeChatUser wc = Select_Contact_latest as WeChatUser;
                // The compose document is cleared only when switching to a different group;
                // reselecting the open group keeps the draft.
                if (wc != null && Model.UserLogined.ProjectId != wc.Projectid)
                {
                    ShowSendMessage.Blocks.Clear();
                }

                if (wc == null)
                {
                    PlusButtonVisibility = Visibility.Visible;
                    PicButtonVisibility = Visibility.Collapsed;
                    return;
                }

                // Per-group state is reset before loading: members, member search, the history
                // paging flag, the owner flag, files, pictures and tags.
                AllUserChatinfos.Clear();
                WeChatSearchTxt = "";
                needLoad = true;
                FirstVisibility = false;
                IsOwner = false;
                AllGroupFiles.Clear();

                if (!CurrentLoginInfo.IsSubscribe)
                {
                    GongZhongHaoTip();
                }

                GroupPicmodels = new List<GroupPicmodel>();

                AllTags = new BindingList<TagInfos>();

                if (Select_Contact_latest is WeChatUser)
                {
                    // ProjectId is set before any loading, because the socket handlers and history
                    // loaders compare message group ids with it to decide what belongs to the open
                    // chat.
                    Model.UserLogined.ProjectId = wc.Projectid;
                    // AddToChatList and OnGroupClosed set the row's IsQuit for closed groups, so
                    // CanSend is false there and SendCommand does nothing.
                    CanSend = !wc.IsQuit;
                    IsSmallYu = true;
                    MessageList.Clear();
                    // Opening a group clears its unread badge.
                    wc.UnReadCount = "0";
                    wc.ChatCount = 0;

                    // A synchronous server call. A null result, or one for a different id, ends
                    // the method before Select_Contact_latest is raised.
                    GroupModel talkInfo = Interface.GetProjectTalk(Model.UserLogined.ProjectId);
                    if (talkInfo == null || talkInfo.Id != wc.Projectid)
                    {
                        return;
                    }

                    // "创建人：" is put in front of the creator's nickname; with no creator, the label
                    // is just the prefix.
                    GroupOwnerName = "创建人：" + talkInfo.Creator?.NickName;
                    GroupDescribe = talkInfo.Description;
                    GroupCreatetime = Convert.ToDateTime(talkInfo.CreationTime).ToString("d");
                    // Reading UserName shows the input area, and the binding reads it after this
                    // notification. The closed-group branch below must therefore run after this
                    // assignment, or the input would reappear.
                    UserName = talkInfo.Name;
                    IsOwner = talkInfo.Creator?.UserId == Model.UserLogined.UserID;
                    // A group in state "Closed" hides the input (bottom margin -240, height 0) and
                    // blocks sending.
                    if (talkInfo.GroupState == "Closed")
                    {
                        ScrollMargin = new Thickness(0, 0, 10, -240);
                        ChatAreaVisible = Visibility.Collapsed;
                        ChatAreaHeight = 0;
                        IsOwner = false;
                        CanSend = false;
                    }

                    RealGroupName = talkInfo.Name;

                    // Each server file becomes a ProjectTalkFileModel for the file panel;
                    // IsTransformation is set only for status TransformSuccess.
                    if (talkInfo.Fileinfos != null && talkInfo.Fileinfos.Count != 0)
                    {
                        foreach (var item in talkInfo.Fileinfos)
                        {
                            ProjectTalkFileModel fileModel = new ProjectTalkFileModel();
                            fileModel.FileName = item.Name;
                            fileModel.DocumentId = item.Id;

                            if (item.Status == FileStatus.TransformSuccess)
                            {
                                fileModel.IsTransformation = true;
                            }

                            fileModel.TransformResultObjectKey = item.TransformResultObjectKey;
                            fileModel.ThumbnailUrl = MyBitmapUtils.Get(item.RealDisplayPath, UriKind.Absolute);

                            //特殊处理
                            if (item.Type == FileType.Doc)
                            {
                                fileModel.ThumbnailUrl = MyBitmapUtils.Get(item.RealDisplayPath, UriKind.Absolute);

                            }

                            fileModel.AttachModel = item;

                            AllGroupFiles.Add(fileModel);
                        }
                    }

                    // Tags start unchecked; CreateTag later marks the chosen ones.
                    if (talkInfo.Tags != null)
                    {
                        foreach (var item in talkInfo.Tags)
                        {
                            TagInfos tag = new TagInfos();
                            tag.TagName = item;
                            tag.IsChecked = false;
                            AllTags.Add(tag);
                        }
                    }

                    // Members come from the local store, not the server. With a null result,
                    // ProMembers and the member rows are not refreshed.
                    AllUsers = await groupService.GetGroupUsersAsync(Model.UserLogined.ProjectId);
                    if (AllUsers != null)
                    {
                        ProMembers = AllUsers.Count.ToString() + "人";
                        foreach (var user in AllUsers)
                        {
                            AllUserChatinfos.Add(new UserChatinfos { Userid = user.UserId, NickName = user.NickName, UserName = user.NickName, Usericon = MyBitmapUtils.Get(user.AvatarUrl, UriKind.Absolute) });
                        }
                    }


                    // Reset to "0" before every first load. LoadHistoryMessageFirst then moves it
                    // to the oldest id it received, and LoadHistoryMessage pages backward from
                    // there.
                    topMessageId = "0";
                    LoadHistoryMessageFirst();
                }

                // The Select_Contact_latest setter raises nothing itself, so this is where the
                // view hears about the new selection.
                RaisePropertyChanged("Select_Contact_latest");
            }
            catch (Exception e)
            {
               
            }
        }

        /// <summary>
        /// Reading this property has side effects: every get restores the normal margin, shows the
        /// input area and sets its height to 260. Callers that need the input hidden must set those
        /// values after UserName has been assigned and read.
        /// </summary>
        public string UserName
        {
            get
            {
                ScrollMargin = new Thickness(0, 0, 10, 0);
                ChatAreaVisible = Visibility.Visible;
                ChatAreaHeight = 260;
                return _userName;
            }

            set
            {
                this._userName = value;
                this.RaisePropertyChanged("UserName");
            }
        }

        public string LoginUserName
        {
            get => _LoginUserName;
            set
            {
                this._LoginUserName = value;
                this.RaisePropertyChanged("LoginUserName");
            }
        }

        public ObservableCollection<UserChatinfos> UserChatinfosPart
        {
            get => _UserChatinfosPart;
            set
            {
                _UserChatinfosPart = value;
                this.RaisePropertyChanged("UserChatinfosPart");
            }
        }

        /// <summary>
        /// These commands are created on first read and cached in their backing fields, so bindings
        /// always get the same instance; the expression-bodied commands above build a new one on
        /// every read.
        /// </summary>
        public RelayCommand ChatCommand
        {
            get
            {
                if (_chatCommand != null)
                    return this._chatCommand;

                return this._chatCommand = new RelayCommand(() =>
                {
                });
            }
        }

        public RelayCommand EmojiCommand
        {
            get
            {
                if (_emojiCommand != null)
                    return this._emojiCommand;

                return this._emojiCommand = new RelayCommand(() =>
                {
                    Emoji_Popup = true;
                });
            }
        }

        public bool PartUserVisibility
        {
            get => this._PartUserVisibility;
            set
            {
                this._PartUserVisibility = value;
                this.RaisePropertyChanged("PartUserVisibility");
            }
        }

        public RelayCommand MoretoolCommand
        {
            get
            {
                if (_moretoolCommand != null)
                    return this._moretoolCommand;

                return this._moretoolCommand = new RelayCommand(() =>
                {
                    Moretools_Popup = true;
                });
            }
        }

        public bool Moretools_Popup
        {
            get => this._moretools_Popup;
            set
            {
                this._moretools_Popup = value;
                this.RaisePropertyChanged("Moretools_Popup");
            }
        }

        public RelayCommand AddPicturesCommand
        {
            get
            {
                if (_addPicturesCommand != null)
                    return this._addPicturesCommand;

                return this._addPicturesCommand = new RelayCommand(() =>
                {
                    Pic_Click();
                });
            }
        }
        private void Pic_Click()
        {
            try
            {
                // A multi-select picture dialog; an empty FileName means it was cancelled.
                OpenFileDialog OpenFileDialog = new OpenFileDialog();
                OpenFileDialog.Title = "打开";
                OpenFileDialog.Filter = "图片文件|*.jpg;*.png;*.ico;*.jpeg";
                OpenFileDialog.Multiselect = true;
                OpenFileDialog.ShowDialog();
                if (OpenFileDialog.FileName == "")
                {
                    return;
                }
                // strcount counts only pictures from this dialog. The first five are inserted; a
                // sixth shows "最多上传5个文件" and stops, keeping the five already inserted. Unlike
                // Screenshot, pictures already in the compose box are not counted.
                int strcount = 0;
                foreach (var path in OpenFileDialog.FileNames)
                {
                    if (strcount < 5)
                    {
                        strcount++;
                        // Tokken.FileCount is raised once per inserted picture.
                        Tokken.FileCount++;
                        AllPics allPics = new AllPics();
                        allPics.pic.Source = this.PicSource(path);
                        allPics.docname.Text = Path.GetFileName(path);
                        // Each picture is wrapped in an AllPics control inside an
                        // InlineUIContainer at the selection start. The caret then moves after it,
                        // so the next picture lands behind the previous one.
                        InlineUIContainer inlineUIContainer = new InlineUIContainer(allPics, ChatRichTextBox.Selection.Start);
                        ChatRichTextBox.CaretPosition = inlineUIContainer.ElementEnd;
                        ChatRichTextBox.Focus();
                    }
                    else
                    {
                        Tip wc = new Tip("最多上传5个文件");
                        wc.ShowAndAutoClose();
                        return;
                    }

                }
            }
            catch (Exception)
            {

            }
        }
        private ImageSource PicSource(string path)
        {
            try
            {
                // The file is read fully into memory and the stream is closed before decoding, so
                // the returned picture does not keep the file open.
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                int len = (int)fs.Length;
                byte[] imgBytes = new byte[len];
                fs.Read(imgBytes, 0, len);
                fs.Close();
                // The bitmap and its GDI handle are released once the copy is made.
                using (System.Drawing.Bitmap bmp = new Bitmap(new MemoryStream(imgBytes)))
                {
                    // The GDI bitmap is copied into a WPF BitmapSource and the HBITMAP is deleted
                    // right away. Any read or decode failure returns null, which leaves the
                    // picture control without a source.
                    IntPtr hBitmap = bmp.GetHbitmap();
                    var bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap);
                    return bitmapSource;
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Reads the whole file through a shared-read stream and decodes it with System.Drawing;
        /// finally closes the stream whether or not the read succeeded.
        /// </summary>
        private System.Drawing.Bitmap GetBitMapFromFile(string imageFileName)
        {
            byte[] imageBuffer = null;
            Stream imageFileStream = null;
            try
            {
                imageFileStream = new FileStream(imageFileName, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true);
                imageBuffer = new byte[imageFileStream.Length];
                imageFileStream.Seek(0, SeekOrigin.Begin);
                imageFileStream.Read(imageBuffer, 0, (int)imageFileStream.Length);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                if (imageFileStream != null)
                    imageFileStream.Close();
            }
            return System.Drawing.Image.FromStream(new MemoryStream(imageBuffer)) as System.Drawing.Bitmap;
        }

        public static ImageSource ChangeBitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            try
            {
                // Converts through an HBITMAP. If DeleteObject reports failure a Win32Exception is
                // thrown, and the catch turns it, like any other failure, into null.
                IntPtr hBitmap = bitmap.GetHbitmap();
                ImageSource wpfBitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                if (!DeleteObject(hBitmap))
                {
                    throw new Win32Exception();
                }

                return wpfBitmap;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool Emoji_Popup
        {
            get => this.emoji_Popup;
            set
            {
                this.emoji_Popup = value;
                this.RaisePropertyChanged("Emoji_Popup");
            }
        }

        public bool IsSmallYu
        {
            get => _IsSmallYu;
            set
            {
                _IsSmallYu = value;
                RaisePropertyChanged("IsSmallYu");
            }
        }

        public FlowDocument ShowSendMessage
        {
            get => _showSendMessage;

            set
            {
                _showSendMessage = value;
                RaisePropertyChanged("ShowSendMessage");
            }
        }

        public string SendMessage
        {
            get => _sendMessage;
            set
            {
                this._sendMessage = value;
                this.RaisePropertyChanged("SendMessage");
            }
        }

        public bool Reset
        {
            get => this._reset;
            set
            {
                this._reset = value;
                this.RaisePropertyChanged("Reset");
            }
        }

        public RelayCommand SendCommand
        {
            get
            {
                try
                {
                    {
                        // Built once and cached. With CanSend false, as for closed groups, sending
                        // does nothing. An empty compose document shows the tooltip, and the timer
                        // hides it two seconds later.
                        if (_sendCommand != null) return _sendCommand;

                        return _sendCommand = new RelayCommand(() =>
                        {
                            if (CanSend == false)
                            {
                                return;
                            }

                            //空文本、空图文、空文件
                            if (this.ShowSendMessage.Blocks.Count == 0)
                            {
                                Tootip_Visibility = Visibility.Visible;
                                timer.Start();
                                return;
                            }

                            this.SendMyMessage();
                        });
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public async void SendMyMessage()
        {
            // The quote box's Tag holds the id of the message being replied to. It must be read
            // here, before the Tag is cleared below.
            string tag = quoteTextBlock.Tag?.ToString();
            // Item1 is the content sent to the server, Item2 the content shown in the local echo,
            // and Item3 the attached files.
            var messageParts = MessageService.GetSendMessageFromRichTextBox2(ShowSendMessage);

            // The "PC:" prefix lets OnMessageCreated recognise the server copy of this message: it
            // looks for a temp id containing "PC" that matches a row in MessageList.
            string id ="PC:" + Guid.NewGuid().ToString();

            // The local echo is shown at once, before the network call. The compose box, quote tag
            // and reply text are cleared so the next message starts empty.
            ChatMsg localEcho = new ChatMsg();
            localEcho.AttachModel = new MessageModel()
            {
                Content = messageParts.Item2,
                FileInfos = messageParts.Item3,
                CreationTime = DateTime.Now,
                Creator = ApiInterface.CurrentUser,
                GroupId = Model.UserLogined.ProjectId,
                ToReplyMessageId = tag,
                MessageTempId = id
            };

            quoteTextBlock.Tag = null;
            ShowSendMessage.Blocks.Clear();
            ReplayComment = string.Empty;
            MessageList.Add(localEcho);

            OnChatListChanged(null);
           
            MessageModel outgoingMessage = new MessageModel()
            {
                Content = messageParts.Item1,
                FileInfos = messageParts.Item3,
                CreationTime = DateTime.Now,
                Creator = ApiInterface.CurrentUser,
                GroupId = Model.UserLogined.ProjectId,
                ToReplyMessageId = tag,
                MessageTempId = id,
            };

            // The reply id goes to the server only while ReplayVisilility is true; after the send
            // ReplayVisilility is reset in either case.
            if (ReplayVisilility == false)
            {
                outgoingMessage.ToReplyMessageId = null;
            }
            MessageModel sentMessage = await MessageService.SendMessageAsync2(outgoingMessage);
            
            this.ReplayVisilility = false;

            //替换临时消息
            if (!String.IsNullOrEmpty(sentMessage.Id))
            {
                // A server id means success, and the echo row takes the server's model. An error
                // message is shown as a tip, and the echo keeps its temporary model.
                localEcho.AttachModel = sentMessage;
            }
            else if (!String.IsNullOrEmpty(sentMessage.ErrorMessage?.Message))
            {

                Tip wc = new Tip(sentMessage.ErrorMessage.Message);
                wc.ShowAndAutoClose();
            }
        }

        public BindingList<TagInfos> _AllTags = new BindingList<TagInfos>();
        public UserChatinfos _SeletedUserInfo = new UserChatinfos();
        public ChatMsg _SeletedMessage = new ChatMsg();

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread; the handler only sets
        /// Tootip_Visibility and stops the timer.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

        #region 待发送listBox属性

        public ObservableCollection<WeChatUser> _Contact_latest =
            new ObservableCollection<WeChatUser>();

        private Visibility tootip_Visibility = Visibility.Collapsed;

        private object _select_Contact_part = new object();
        private string _userName = string.Empty;
        private string _LoginUserName = string.Empty;
        private ObservableCollection<UserChatinfos> _UserChatinfosPart = new ObservableCollection<UserChatinfos>();
        private FlowDocument _showSendMessage = new FlowDocument();
        public List<string> selectUserList = new List<string>();
        /// <summary>
        /// Starts true and is cleared by the first LoadHistoryMessage call.
        /// </summary>
        public bool IsGroupFirstLoadMessage = true;
        /// <summary>
        /// Gates LoadHistoryMessage. Each group selection sets it to true; it turns false when a
        /// first load returns fewer than 15 messages or a later page returns none.
        /// </summary>
        public bool needLoad = true;

        public System.Windows.Media.Brush MyMessageColor = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#D0E6FE");
        public System.Windows.Media.Brush OtherMessageColor = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#FFFFFF");
        public System.Windows.Media.Brush HuifuMessageColor = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#808080");

        public string Lastmessage;
        public string _WeChatSearchTxt;
        public Visibility _ChatAreaVisible;
        public int _ChatAreaHeight;
        public string _SmallYuDescription;
        public Visibility _SmallYuUnreadVisibility;
        public ImageSource _GroupPic;
        public bool _IsOwner;
        public Visibility _TitleVisible;
        public Visibility _LogoVisible;
        public string _ChatSearchTxt;
        private string _GroupDescribe;
        public string _GroupOwnerName;
        public string _GroupCreatetime;
        private bool _FileIsHide;
        private bool _WritetoIsHide;
        private bool _SwitchWeixin;
        private bool _MoreInfosConvertVisibility;
        private bool _FirstVisibility;
        private Visibility _PlusButtonVisibility;
        private Visibility _PicButtonVisibility;
        private bool _ChatListVisibility;
        private bool _ProIsnullVisibility;
        /// <summary>
        /// The view is told about message-list changes through this delegate: null after an append,
        /// the row that was first before older history was prepended, or the changed row after an
        /// edit. It is invoked without a null check, so the view must assign it before messages are
        /// loaded or received.
        /// </summary>
        public Action<ChatMsg> OnChatListChanged;
        /// <summary>
        /// In this class it is invoked only by the group-created handler, with null.
        /// </summary>
        public Action<GroupModel> OnGroupListChanged;
        
        public string _Messagetext;
        public string _AllChat;
        public string _RealGroupName;

        public Thickness _ScrollMargin;
        public Thickness ScrollMargin
        {
            get => _ScrollMargin;
            set
            {
                _ScrollMargin = value;
                RaisePropertyChanged("ScrollMargin");
            }
        }

        public string _CreateGroupTime;
        public string _RemarkName;
        public bool _CanSend;
        public string _ProMembers;

        public string CurrentProjectId;
        public bool HasPic;

        public string RealGroupName
        {
            get => _RealGroupName;
            set
            {
                _RealGroupName = value;
                RaisePropertyChanged("RealGroupName");
            }
        }
        private WeChatUser _me;

        public string CreateGroupTime
        {
            get => _CreateGroupTime;
            set
            {
                _CreateGroupTime = value;
                RaisePropertyChanged("CreateGroupTime");
            }
        }

        public string RemarkName
        {
            get => _RemarkName;
            set
            {
                _RemarkName = value;
                RaisePropertyChanged("RemarkName");
            }
        }

        public bool CanSend
        {
            get => _CanSend;
            set
            {
                _CanSend = value;
                RaisePropertyChanged("CanSend");
            }
        }

        public string ProMembers
        {
            get => _ProMembers;
            set
            {
                _ProMembers = value;
                RaisePropertyChanged("ProMembers");
            }
        }

        //个人信息
        public WeChatUser Me
        {
            get => _me;
            set
            {
                _me = value;
                this.RaisePropertyChanged("Me");
            }
        }

        private string _ReplayComment;
        public string ReplayComment
        {
            get => _ReplayComment;
            set
            {
                _ReplayComment = value;
                this.RaisePropertyChanged("ReplayComment");
            }
        }

        private bool _ReplayVisilility;

        public bool ReplayVisilility
        {
            get => _ReplayVisilility;
            set
            {
                _ReplayVisilility = value;
                this.RaisePropertyChanged("ReplayVisilility");
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                this._isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private int _select_Contact_index;
        public int Select_Contact_index
        {
            get => _select_Contact_index;
            set
            {
                this._select_Contact_index = value;
                this.RaisePropertyChanged("Select_Contact_index");
            }
        }
        private object _select_Contact_latest = new object();
        /// <summary>
        /// Starts as a plain object, so no row is selected. Assigning a row builds the "写入到 " label
        /// from its name and, unless TriggerGroupSelected is off, starts OnChatSelected; that
        /// method is async void and returns at its first await while loading goes on. The setter
        /// does not raise PropertyChanged itself.
        /// </summary>
        public object Select_Contact_latest
        {
            get => _select_Contact_latest;
            set
            {
                _select_Contact_latest = value;
                
                // A null value skips the label. Any non-null value must be a WeChatUser, because
                // the result of the as-cast is used without a check.
                if (_select_Contact_latest != null)
                {
                    WeChatUser wechat = _select_Contact_latest as WeChatUser;
                    WriteToGroup = "写入到 " + wechat.ShowName;
                }

                if (TriggerGroupSelected)
                {
                    OnChatSelected();
                }
            }

        }

        public string _WriteToGroup;
        public string WriteToGroup
        {
            get => _WriteToGroup;
            set
            {
                _WriteToGroup = value;
                RaisePropertyChanged("WriteToGroup");
            }
        }

        private RelayCommand _chatCommand;
        private RelayCommand _emojiCommand;
        private bool _PartUserVisibility;
        private RelayCommand _moretoolCommand;
        private bool _moretools_Popup;
        private RelayCommand _addPicturesCommand;
        private bool emoji_Popup;
        private bool _IsSmallYu;
        private string _sendMessage;
        private bool _reset;
        private RelayCommand _sendCommand;
        #endregion
        private void SendProblem(
            object parameter)
        {
            try
            {
                // Opens the discussion dialog in create mode ("新建讨论", true); EditGroupInfo opens
                // the same dialog with false. Either way, the dialog's view model is kept in
                // problemViewVM.
                ProblemView cp = new ProblemView("新建讨论",true);
                problemViewVM = cp.problemViewVM;
                cp.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private async void Invitation(object parameter)
        {
            try
            {
                JoinGroup joinGroup = new JoinGroup();
                bool? result1 = joinGroup.ShowDialog();
                if ((bool) result1)
                {
                    // The typed code is decrypted the same way as a clipboard code. A code that
                    // decrypts to an empty string shows "邀请码不存在".
                    string guidtext = EncryptUtils.AESDecrypt(joinGroup.Guidtextbox.Text);
                    if (guidtext != string.Empty)
                    {
                        UserJoinInModel model = await Interface.JoinInGroupAsync(guidtext);
                        // A failure is reported only when no user came back and an error did. This
                        // method adds no row itself; in this class, rows for newly joined groups
                        // come from the OnGroupJoined handler.
                        if (model.User == null && model.ErrorMessage != null)
                        {
                            Tip wc = new Tip(model.ErrorMessage.Message);
                            wc.ShowAndAutoClose();
                            return;
                        }
                    }
                    else
                    {
                        Tip wc = new Tip("邀请码不存在");
                        wc.ShowAndAutoClose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private void ClientShare(object parameter)
        {
            try
            {
                // The share code is for the open group, UserLogined.ProjectId.
                ShareCode shareCode = new ShareCode(Model.UserLogined.ProjectId);
                shareCode.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void DwgListShow(object parameter)
        {
            try
            {
                Drawinglist drawinglist = new Drawinglist();
                // The drawing list opens as a modal dialog owned by the main window.
                drawinglist.Owner = MainWindow;
                drawinglist.DataContext = new DrawinglistVM();
                drawinglist.ShowDialog();
            }
            catch (Exception)
            {
            }
        }
        private void AppletsShare(object parameter)
        {
            try
            {
                Officialaccount gzhView = new Officialaccount();
                gzhView.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void DeleteSignout(object parameter)
        {
            try
            {
                QuiteConfirm cp = new QuiteConfirm();
                bool? result1 = cp.ShowDialog();
                if ((bool) result1)
                {
                    // The open group is quit only after confirmation. The local cleanup happens in
                    // the OnGroupQuited handler when that event arrives for the current user.
                    Interface.QuitGroup(Model.UserLogined.ProjectId);
                }
            }
            catch (Exception)
            {
            }
        }

        //讨论中开关微信通知功能
        private void SwitchWeixinIsClick(object parameter)
        {
            try
            {
                // Sends the value SwitchWeixin holds when the command runs, for the open group.
                NewPostGet.SwitchWeixinNofify(new ProjectTalkGroupSwitchWeixinNofifyIn()
                {
                    GroupId = Model.UserLogined.ProjectId,
                    IsReceiveWeixinNotify = this.SwitchWeixin
                });
            }
            catch (Exception)
            {
            }
        }

        private void AddGroupFile(object parameter)
        {
            try
            {
                OpenFileDialog OpenFileDialog = new OpenFileDialog();
                OpenFileDialog.Title = "打开";
                OpenFileDialog.Multiselect = true;
                OpenFileDialog.ShowDialog();
                if (OpenFileDialog.FileName == "")
                {
                    return;
                }

                // The selected files are uploaded one after another on the calling thread, and
                // each entry is added to the file panel only after its upload returns.
                foreach (var path in OpenFileDialog.FileNames)
                {
                    string extension = System.IO.Path.GetExtension(path);
                    FileInfos fileInfo = NewPostGet.DashBoardFileUpload(Model.UserLogined.ProjectId, path);

                    ProjectTalkFileModel fileModel = new ProjectTalkFileModel();
                    // The extension comparison is exact, so ".png" and ".jpg" get a server
                    // thumbnail and other files, including upper-case extensions, get none.
                    if (extension == ".png" || extension == ".jpg")
                    {
                        fileModel.ThumbnailUrl = MyBitmapUtils.Get(GlobalVariable.serviceadress + fileInfo.ThumbUrl, UriKind.Absolute);
                    }
                    fileModel.FileName = fileInfo.FileName;
                    fileModel.DocumentId = fileInfo.DocumentId;

                    AllGroupFiles.Add(fileModel);
                }
            }
            catch (Exception)
            {
            }
        }

        private async void CreateTag(object parameter)
        {
            try
            {
                // The dialog receives the current tags. On OK, AllTags is rebuilt from the
                // dialog's checked tags only, and that full list replaces the group's tags on the
                // server. Example: A checked, B unchecked and C checked leave A and C locally and
                // send ["A","C"].
                TagCreateView tagCreateView = new TagCreateView(AllTags);
                bool? result1 = tagCreateView.ShowDialog();
                if ((bool) result1)
                {
                    AllTags.Clear();
                    foreach (var item in tagCreateView.tagCreateVM.AllTags)
                    {
                        if (item.IsChecked)
                        {
                            AllTags.Add(item);
                        }
                    }
                    await Interface.UpdateGroup(new GroupUpdateInModel { Id = Model.UserLogined.ProjectId, Tags = AllTags.Select(c => c.TagName).ToList() });
                }
            }
            catch (Exception)
            {
            }
        }

        private void OpenUserList(object parameter)
        {
            try
            {
                GroupUsersList groupUsersList = new GroupUsersList();

                GroupUsersListVM groupUsersListVM = new GroupUsersListVM();
                groupUsersListVM.MainWindow = groupUsersList;
                groupUsersList.DataContext = groupUsersListVM;
                groupUsersList.ShowDialog();
                    
            }
            catch (Exception)
            {
            }
        }

        private void EditGroupInfo(object parameter)
        {
            try
            {
                ProblemView cp = new ProblemView("编辑讨论", false);
                this.problemViewVM = cp.problemViewVM;
                cp.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        private void SmallYu(object parameter)
        {
            try
            {
                // Opens the XiaoYu group, which is not a list row. Its details come from
                // GetProjectTalk(null), and its id becomes both XiaoYuId and ProjectId, so the
                // socket handlers treat XiaoYu messages as the open chat.
                IsXiaoyuHasNew = false;
                // UserName is assigned before the margin and input settings below, because reading
                // UserName shows the input area; the branch that follows decides the final state.
                UserName = "小语";
                SmallYuUnreadVisibility = Visibility.Hidden;
                GroupModel info = Interface.GetProjectTalk(null);

                UserLogined.XiaoYuId = info.Id;
                UserLogined.ProjectId = info.Id;
                // The input is shown only when UserLogined.IsXiaoYu is set; otherwise it is
                // collapsed with the negative margin and height 0.
                if (UserLogined.IsXiaoYu)
                {
                    ScrollMargin = new Thickness(0, 0, 10, 0);
                    PlusButtonVisibility = Visibility.Visible;
                    PicButtonVisibility = Visibility.Collapsed;
                    ChatAreaVisible = Visibility.Visible;
                    ChatAreaHeight = 260;
                }
                else
                {
                    ScrollMargin = new Thickness(0, 0, 10, -240);
                    ChatAreaVisible = Visibility.Collapsed;
                    ChatAreaHeight = 0;
                }

                // -1 deselects the group list row, since this chat has no row there.
                Select_Contact_index = -1;
                AllUserChatinfos.Clear();
                WeChatSearchTxt = "";
                needLoad = true;
                FirstVisibility = false;
                IsOwner = false;
                AllGroupFiles.Clear();

                GroupPicmodels = new List<GroupPicmodel>();

                AllTags = new BindingList<TagInfos>();

                // False marks the XiaoYu chat; OnChatSelected sets it back to true.
                IsSmallYu = false;

                MessageList.Clear();

                if (info.Creator != null) GroupOwnerName = "创建人：" + info.Creator.NickName;

                GroupDescribe = info.Description;
                GroupCreatetime = Convert.ToDateTime(info.CreationTime).ToString("d");

                // CanSend is set to true only when the current user created this group; otherwise
                // it keeps the value from the previous chat.
                if (info.Creator != null && info.Creator.UserId == UserLogined.UserID)
                {
                    IsOwner = true;
                    CanSend = true;
                }

                if (info.GroupState == "Closed")
                {
                    IsOwner = false;
                }

                RealGroupName = info.Name;

                // Unlike OnChatSelected, the transform status and result keys are not copied here.
                if (info.Fileinfos != null && info.Fileinfos.Count != 0)
                {
                    foreach (var item in info.Fileinfos)
                    {
                        ProjectTalkFileModel fileModel = new ProjectTalkFileModel();
                        fileModel.FileName = item.Name;
                        fileModel.DocumentId = item.Id;
                        fileModel.ThumbnailUrl = MyBitmapUtils.Get(item.RealDisplayPath, UriKind.Absolute);
                        fileModel.AttachModel = item;
                        AllGroupFiles.Add(fileModel);
                    }
                }

                if (info.Tags != null)
                {
                    foreach (var item in info.Tags)
                    {
                        TagInfos tag = new TagInfos();
                        tag.TagName = item;
                        tag.IsChecked = false;
                        AllTags.Add(tag);
                    }
                }

                // Follows the same first-load path as OnChatSelected.
                topMessageId = "0";

                LoadHistoryMessageFirst();
            }
            catch (Exception)
            {
            }
        }

        

        private async void TextChanged(object parameter)
        {
            try
            {
                // Clears the group list first. A non-blank search refills it from the local
                // search; an empty or blank one reloads every stored group.
                this.Contact_latest.Clear();
                if (!string.IsNullOrWhiteSpace(ChatSearchTxt))
                {
                    var res = groupService.SearchGroups(ChatSearchTxt);
                    foreach (var item in res)
                    {
                        AddToChatList(item);
                    }
                    return;
                }

                var groups = await groupService.GetAllGroups(false);
                
                if (groups == null)
                {
                    return;
                }

                foreach (var item in groups)
                {
                    AddToChatList(item);
                }

                
            }
            catch (Exception)
            {
            }
        }

        private void SearchTextChanged(object parameter)
        {
            try
            {
                // Filters the open group's members by a nickname substring, which is ordinal and
                // case-sensitive; for example, "张" matches "张三". The filtered list stays shown
                // while searching and is hidden only when the text is exactly empty; null text
                // leaves it shown and empty.
                this.UserChatinfosPart.Clear();
                this.PartUserVisibility = true;
                if (WeChatSearchTxt != null)
                {
                    foreach (var item in AllUserChatinfos)
                    {
                        if (item.NickName != null && item.NickName.Contains(WeChatSearchTxt))
                        {
                            if (!UserChatinfosPart.Contains(item))
                            {
                                UserChatinfosPart.Add(item);
                            }
                        }
                    }
                }

                if (WeChatSearchTxt == "")
                {
                    PartUserVisibility = false;
                }
            }
            catch (Exception)
            {
            }
        }

        private void Screenshot(object parameter)
        {
            try
            {
                Capturescreen.Screenshot screenshot = new Capturescreen.Screenshot();
                screenshot.ShowDialog();
                // The screenshot window is modal. The static IsOK together with a non-null
                // CaptureResult means a capture was taken.
                if (Capturescreen.Screenshot.IsOK)
                {
                    if (screenshot.CaptureResult != null)
                    {
                        // Counts the picture containers already in the compose box, skipping
                        // Selectuser containers; five or more stops the paste with the same
                        // five-file tip.
                        int count = 0;
                        foreach (System.Windows.Documents.Block block in this.ChatRichTextBox.Document.Blocks)
                        {
                            foreach (System.Windows.Documents.Inline element in ((Paragraph) block).Inlines)
                            {
                                if (element is InlineUIContainer && !(((InlineUIContainer) element).Child is Selectuser))
                                {
                                    count++;
                                } 
                            }
                        }

                        if (count >= 5)
                        {
                            Tip wc = new Tip("最多上传5个文件");
                            wc.ShowAndAutoClose();
                            return;
                        }

                        BitmapSource img = screenshot.CaptureResult;
                        AllPics allPics = new AllPics();
                        // The label is "图片已粘贴至", then the current date and time in full format,
                        // then ".png".
                        var pictureLabel = "图片已粘贴至" + DateTime.Now.ToString("f") + ".png";
                        allPics.pic.Source = img;
                        allPics.docname.Text = pictureLabel;  
                        Tokken.FileCount++;
                        InlineUIContainer inlineUIContainer = new InlineUIContainer(allPics, ChatRichTextBox.Selection.Start);
                        ChatRichTextBox.CaretPosition = inlineUIContainer.ElementEnd;
                        ChatRichTextBox.Focus();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private void CloseWindow(object parameter)
        {
            try
            {
                this.MainWindow.Close();
            }
            catch (Exception)
            {
            }
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Hides the empty-message tooltip and stops the timer, so it fires once per empty send
            // attempt.
            Tootip_Visibility = Visibility.Collapsed;
            timer.Stop();
        }

        #region 带发送时间格式转化

        //计算天数差
        static int DateDiff(DateTime dateStart, DateTime dateEnd)
        {
            // Both values are cut to their calendar day by going through the short date string, so
            // the result counts midnights crossed. Example: 23:50 to 00:10 the next day gives 1,
            // and 00:10 to 23:50 the same day gives 0. An end later than the start gives a
            // positive value.
            dateStart = Convert.ToDateTime(dateStart.ToShortDateString());
            dateEnd = Convert.ToDateTime(dateEnd.ToShortDateString());
            TimeSpan sp = dateEnd.Subtract(dateStart);
            return sp.Days;
        }

        //计算分钟差
        public static int MinDiff(DateTime dateStart, DateTime dateEnd)
        {
            // Minutes from start to end, rounded to the nearest int by Convert.ToInt32, with
            // halves going to even: 7.4 gives 7 and 2.5 gives 2. An end earlier than the start
            // gives a negative value, so callers apply Math.Abs where the order is not fixed.
            TimeSpan sp = dateEnd - dateStart;
            return Convert.ToInt32(sp.TotalMinutes);
        }


        #endregion

        internal async void LoadParticipateGroupList()
        {
            // The three list loaders share one pattern: clear, await the store, then add each
            // group in order. They are async void, so callers continue before the list is filled.
            this.Contact_latest .Clear();
            var res = await groupService.GetParticipateGroups();
            
            if (res == null)
            {
                return;
            }

            foreach (var item in res)
            {
                AddToChatList(item);
            }
        }

        internal async void LoadSelfGroupList()
        {
            this.Contact_latest.Clear();
            var res = await groupService.GetSelfGroups();
            
            if (res == null)
            {
                return;
            }

            foreach (var item in res)
            {
                AddToChatList(item);
            }
        }

        internal async void LoadAllGroupList()
        {
            this.Contact_latest.Clear();
            var res = await groupService.GetAllGroups(true);
            // XiaoYuId is set here synchronously and before the null check, so the XiaoYu checks
            // in OnMessageCreated have an id even when the store returns no groups.
            Model.UserLogined.XiaoYuId = Interface.GetProjectTalk(null).Id;
            if (res == null)
            {
                return;
            }

            foreach (var item in res)
            {
                AddToChatList(item);
            }
        }

        /// <summary>
        /// False while a page of older history is being inserted and true otherwise; being static,
        /// it is shared by every instance.
        /// </summary>
        public static bool IsNewAdd = true;
        /// <summary>
        /// 记录最上面消息的Id
        /// </summary>
        public string topMessageId = "0";
        /// <summary>
        /// 加载一定数量的历史消息
        /// </summary>
        public void LoadHistoryMessage()
        {
            try
            {
                // firstRowBeforeLoad is the top row before older messages are prepended. It is
                // passed to OnChatListChanged so the view can keep that row in place.
                ChatMsg firstRowBeforeLoad = MessageList.FirstOrDefault();
                IsGroupFirstLoadMessage = false;
                // Set to true on every call and cleared only when a page comes back empty.
                hasMoreHistory = true;
                if (!needLoad)
                {
                    return;
                }

                IsNewAdd = false;

                try
                {
                    // A synchronous fetch of up to 15 messages older than topMessageId for the
                    // open group.
                    List<MessageModel> reslist = this.Interface.GetHistoryChat(Model.UserLogined.ProjectId,
                        topMessageId, "15");
                    if (reslist.Count == 0)
                    {
                        hasMoreHistory = false;
                        needLoad = false;
                        IsNewAdd = true;
                        return;
                    }

                    // Ids are compared as numbers, so a non-numeric id throws into the inner
                    // catch. Sorting newest first and inserting each message at index 0 puts the
                    // page above the existing rows, oldest first: a page 30…16 inserted one by one
                    // yields 16…30 followed by the old rows. topMessageId moves to the smallest
                    // id, where the next page starts.
                    reslist = reslist.OrderByDescending(x => long.Parse(x.Id)).ToList();
                    
                    topMessageId = reslist.Last().Id;

                    List<Chattime> time = new List<Chattime>();

                    

                    foreach (MessageModel res in reslist)
                    {
                        // A group switch during the load stops the loop; rows inserted so far
                        // remain.
                        if (res.GroupId != Model.UserLogined.ProjectId)
                        {
                            return;
                        }

                        ChatMsg chatmsg = new ChatMsg();
                        ChatMsg timeSeparator = new ChatMsg();

                        //增加时间列
                        if (time.Count > 0)
                        {
                            // dt1 is the time of the previously inserted, newer message. The
                            // separator is inserted before the current, older message, so it sits
                            // between the two and carries dt1's time. count is the number of days
                            // from dt1 to today: 0 gives the short time, 1 gives "昨天" plus the
                            // time, and more gives the full date and time, in each case only for
                            // gaps over 5 minutes. Example: dt1 yesterday 18:30 and current 18:10
                            // give mincount 20 and count 1, so the label is "昨天18:30". The first
                            // message of a page never gets a separator.
                            DateTime dt1 = time.Last().Date;
                            int mincount = MinDiff(res.CreationTime, dt1);
                            int count = DateDiff(dt1, DateTime.Now);
                            if (mincount < 5 && count == 0)
                            {
                                timeSeparator.TimeIsHide = false;
                            }

                            if (mincount > 5 && count == 0)
                            {
                                timeSeparator.Everychattime = $"{dt1.ToString("t")}";
                                timeSeparator.TimeIsHide = true;
                                timeSeparator.StackPaneIsHide = false;
                            }

                            if (count == 1 && mincount < 5)
                            {
                                timeSeparator.TimeIsHide = false;
                            }

                            if (count == 1 && mincount > 5)
                            {
                                timeSeparator.Everychattime = $"昨天{dt1.ToString("t")}";
                                timeSeparator.TimeIsHide = true;
                                timeSeparator.StackPaneIsHide = false;
                            }

                            if (count > 1 && mincount < 5)
                            {
                                timeSeparator.TimeIsHide = false;
                                timeSeparator.StackPaneIsHide = true;
                            }

                            if (count > 1 && mincount > 5)
                            {
                                timeSeparator.Everychattime = $"{dt1.ToString("f")}";
                                timeSeparator.TimeIsHide = true;
                                timeSeparator.StackPaneIsHide = false;
                            }

                            if (timeSeparator.TimeIsHide)
                            {
                                timeSeparator.AttachModel = new MessageModel();
                                timeSeparator.AttachModel.Content = timeSeparator.Everychattime;
                                timeSeparator.AttachModel.MessageType= MessageType.OnlyDisplay;
                                MessageList.Insert(0, timeSeparator);
                            }
                        }

                        Chattime chatTime = new Chattime();
                        chatTime.Date = res.CreationTime;
                        time.Add(chatTime);

                        chatmsg.AttachModel = res;
                        if (res.GroupId != Model.UserLogined.ProjectId)
                        {
                            return;
                        }

                        MessageList.Insert(0, chatmsg);

                        // The view is notified after each insert, always with the same anchor row.
                        OnChatListChanged(firstRowBeforeLoad);
                    }
                }
                catch (Exception ex)
                {
                }

                // Restored after the load, including when the inner catch ran.
                IsNewAdd = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 讨论组-消息列表-第一次进入，加载最新15条消息
        /// </summary>

        public async void LoadHistoryMessageFirst()
        {
            try
            {
                // Clears the list and then awaits the newest page; an empty result leaves the list
                // empty.
                MessageList.Clear();
                List<MessageModel> reslist = await this.Interface.GetHistoryChatAsync(Model.UserLogined.ProjectId,
                    topMessageId, "15");
                if (reslist.Count == 0)
                {
                    return;
                }

                // Fewer than 15 messages means this is the whole history, so later paging is
                // turned off.
                if (reslist.Count<15)
                {
                    hasMoreHistory = false;
                    needLoad = false;
                }

                // Sorted oldest first for appending. topMessageId becomes the oldest id, which is
                // where LoadHistoryMessage starts.
                reslist = reslist.OrderBy(x => long.Parse(x.Id)).ToList();
                topMessageId = reslist.First().Id;

                DateTime firstTime = reslist.First().CreationTime;
                int i = 0;
                foreach (MessageModel res in reslist)
                {
                    // The await above gives the user time to switch groups; a message that no
                    // longer belongs to the open group stops the loop.
                    if (res.GroupId != Model.UserLogined.ProjectId)
                    {
                        return;
                    }

                    // previousTime is the time of the message before this one in the page, or of
                    // the message itself for the first one.
                    DateTime previousTime;
                    if (i != 0)
                    {
                        previousTime = reslist[i - 1].CreationTime;
                    }
                    else
                    {
                        previousTime = res.CreationTime;
                    }

                    ChatMsg chatmsg = new ChatMsg();

                    ChatMsg timeSeparator = new ChatMsg();

                    //增加时间列
                    if (firstTime != res.CreationTime)
                    {
                        // Each message is compared with the one before it; the first message, and
                        // any with exactly its time, are skipped. The label uses the current
                        // message's time, while count runs from the previous message's date to
                        // today. Example: previous today at 09:00 and current at 09:20 give
                        // mincount 20 and count 0, so the label is "09:20". A gap of 5 minutes or
                        // less gets no separator.
                        int mincount = Math.Abs(MinDiff(res.CreationTime, previousTime));
                        int count = Math.Abs(DateDiff(previousTime, DateTime.Now));
                        if (mincount < 5 && count == 0)
                        {
                            timeSeparator.TimeIsHide = false;
                        }

                        if (mincount > 5 && count == 0)
                        {
                            timeSeparator.Everychattime = $"{res.CreationTime.ToString("t")}";
                            timeSeparator.TimeIsHide = true;
                            timeSeparator.StackPaneIsHide = false;
                        }

                        if (count == 1 && mincount < 5)
                        {
                            timeSeparator.TimeIsHide = false;
                        }

                        if (count == 1 && mincount > 5)
                        {
                            timeSeparator.Everychattime = $"昨天{res.CreationTime.ToString("t")}";
                            timeSeparator.TimeIsHide = true;
                            timeSeparator.StackPaneIsHide = false;
                        }

                        if (count > 1 && mincount < 5)
                        {
                            timeSeparator.TimeIsHide = false;
                            timeSeparator.StackPaneIsHide = true;
                        }

                        if (count > 1 && mincount > 5)
                        {
                            timeSeparator.Everychattime = $"{res.CreationTime.ToString("f")}";
                            timeSeparator.TimeIsHide = true;
                            timeSeparator.StackPaneIsHide = false;
                        }

                        if (timeSeparator.TimeIsHide)
                        {
                            timeSeparator.AttachModel = new MessageModel();
                            timeSeparator.AttachModel.Content = timeSeparator.Everychattime;
                            timeSeparator.AttachModel.MessageType = MessageType.OnlyDisplay;
                            MessageList.Add(timeSeparator);
                            OnChatListChanged(null);
                        }
                    }

                    chatmsg.AttachModel = res;
                    if (res.GroupId != Model.UserLogined.ProjectId)
                    {
                        return;
                    }

                    MessageList.Add(chatmsg);

                    OnChatListChanged(null);

                    i++;
                }

                return;
            }
            catch (Exception ex)
            {
               return;
            }
        }

        public bool hasMoreHistory;
        public bool IsInit;
        public bool IsXiaoyuHasNew;
        public int PicCount;


        public bool iscanopen;

        /// <summary>
        /// Shortens a group name to the width a list row allows, measured with GDI+ in a fixed bold
        /// font on a 1×1 bitmap. A name narrower than 16 units is returned unchanged.
        /// </summary>
        public string InterceptStr(string str)
        {
            // The font, bitmap and graphics are released when the method returns.
            using System.Drawing.Font font = new System.Drawing.Font(" 宋体 ", 0.9375f, System.Drawing.FontStyle.Bold);
            using Bitmap measureBitmap = new Bitmap(1, 1);
            using System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(measureBitmap);
            System.Drawing.SizeF sizeF = g.MeasureString(str, font);
            if (sizeF.Width >= 16)
            {
                string str1 = string.Empty;
                for (int i = 0; i < str.Length; i++)
                {
                    // Characters are added while the prefix is at most 16 wide. When a prefix goes
                    // over, it is returned with "…" appended, so the returned text is slightly
                    // wider than 16. Example: if the first nine characters measure 16.3, those
                    // nine plus "…" are returned.
                    if (g.MeasureString(str1, font).Width <= 16)
                    {
                        str1 += str[i];
                    }
                    else
                    {
                        return str1 += "…";

                    }
                }

                return str1;
            }

            return str;
        }
        /// <summary>
        /// Splits a long description into two measured lines, adding a line break between them.
        /// Null or empty input returns an empty string.
        /// </summary>
        public string InterceptDescriptionStr(string str)
        {
            // The font, bitmap and graphics are released when the method returns.
            using System.Drawing.Font font = new System.Drawing.Font(" 宋体 ", 0.9375f, System.Drawing.FontStyle.Bold);
            using Bitmap measureBitmap = new Bitmap(1, 1);
            using System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(measureBitmap);
            string newstr = string.Empty;//完整返回定义
            string str1 = string.Empty;
            string str2 = string.Empty;
            try
            {
                //字符为空时
                if (string.IsNullOrEmpty(str))
                {
                    return newstr;
                }

                // Characters go to the first line while it is at most 22 wide, then to the second
                // while that is at most 21; every character after that is dropped.
                for (int i = 0; i < str.Length; i++)
                {
                    System.Drawing.SizeF sizeF =
                        g.MeasureString(str1, font);//计算单行宽度
                    SizeF sizeF1 = g.MeasureString(str2, font);
                    if (sizeF.Width <= 22) //第一行
                    {
                        str1 += str[i]; //计算第一行是否超出规定宽度
                    }
                    else if (sizeF1.Width <= 21) //第二行没有超出换行范围时执行
                    {
                        str2 += str[i];
                    }
                }

                var secondLineSize =
                    g.MeasureString(str2, font);//计算单行宽度
                // With no second line, only the first is returned. A second line wider than 21
                // gets "…" appended.
                if (String.IsNullOrEmpty(str2))
                {
                    newstr = str1;
                }
                else if (secondLineSize.Width > 21)//宽度超出21时加省略号
                {
                    newstr = str1 + "\n" + str2 + "…";
                }
                else
                {
                    newstr = str1 + "\n" + str2;
                }
            }
            catch (Exception)
            {
            }

            return newstr;
        }

        /// <summary>
        /// 添加会话到列表
        /// </summary>
        /// <param name="item"></param>
        public void AddToChatList(GroupModel item,bool insertToTop = false)
        {
            // Builds one list row from a group: owner name and picture, creation date,
            // description, images, files and owner flags.
            WeChatUser user = new WeChatUser();
            user.Projectid = item.Id;
            user.IsHasFile = false;
            user.IsOwnerVisibility = true;
            user.OwnerVisibility = false;
            user.ClosrButtonenable = true;
            user.GroupOwnerName = item.Creator?.NickName;
            user.GroupOwnerPic =
                MyBitmapUtils.GetUserImage(item.Creator?.AvatarUrl, UriKind.Absolute);
            user.UserId = item.Id;
            user.ShowName = item.Name;
            user.GroupCreateTime = Convert.ToDateTime(item.CreationTime).ToString("d");

            user.GroupDescribe = item.Description;
            // Descriptions over 19 characters go through the two-line splitter; shorter ones are
            // used as they are.
            if (item.Description != null && item.Description.Length > 19)
            {
                user.GroupDescribe = InterceptDescriptionStr(item.Description);
            }
            user.GroupPic =MyBitmapUtils.DefaultChatGroupBitmap;
            user.SendOtherPic =MyBitmapUtils.DefaultSendotherBitmap;

            // "Closed" flags the row IsQuit, disables its close button and swaps in the gray
            // images.
            if (item.GroupState == "Closed")
            {
                user.IsQuit = true;
                user.ClosrButtonenable = false;

                user.GroupPic =MyBitmapUtils.DefaultGroupgrayBitmap;
                user.SendOtherPic =MyBitmapUtils.DefaultGroupsendgrBitmap;
            }

            // Replaces the full name set above with the width-limited version.
            user.ShowName = InterceptStr(item.Name);
            user.Icon = MyBitmapUtils.GetUserImage(Tokken.UrlImg, UriKind.Absolute);

            // IsHasFile is set only when there is at least one file, but the count label "共N张" is
            // built for any non-null list, including "共0张".
            if (item.Fileinfos != null)
            {
                if (item.Fileinfos.Count > 0)
                {
                    user.IsHasFile = true;
                }
                user.AllGroupFilesCount = "共" + item.Fileinfos.Count.ToString() + "张";
                //图片
                foreach (var file in item.Fileinfos)
                {
                    ProjectTalkFileModel fileModel = new ProjectTalkFileModel();
                    // Files without a display path get a default picture chosen from the file
                    // name.
                    if (string.IsNullOrWhiteSpace(file.RealDisplayPath))
                    {
                        //获取文件默认图片
                        fileModel.ThumbnailUrl = MyBitmapUtils.GetFileDefaultBitmap(file.Name);
                    }
                    else
                    {
                        fileModel.ThumbnailUrl = MyBitmapUtils.Get(file.RealDisplayPath, file.OriginObjectKey);
                    }

                    fileModel.AttachmentId = file.OriginObjectKey;
                    fileModel.DocumentId = file.Id;
                    fileModel.FileName = file.Name;
                    if (file.Status == FileStatus.TransformSuccess)
                    {
                        fileModel.IsTransformation = true;
                    }
                    fileModel.TransformResultObjectKey = file.TransformResultObjectKey;
                    fileModel.AttachModel = file;
                    user.AllGroupFiles.Add(fileModel);
                }
            }

            // Rows for groups the current user created swap the two owner visibility flags.
            if (item.Creator?.UserId == Model.UserLogined.UserID)
            {
                user.IsOwnerVisibility = false;
                user.OwnerVisibility = true;
            }

            // The row is added on the UI thread through Invoke, so socket handlers can call this
            // method. insertToTop puts the row at index 0; otherwise it is appended.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                if (insertToTop)
                {
                    _Contact_latest.Insert(0, user);
                    return;
                }
                _Contact_latest.Add(user);
            });
        }
        /// <summary>
        /// Static, so shared by every instance; only the message-file-transformed handler locks on
        /// it.
        /// </summary>
        private static readonly object LockObj = new object();
        #endregion
    }
}
