/*
 * Holds the display state of one chat entry for WPF data binding: rich text as FlowDocuments and
 * strings, images, voice and file details, and a set of bool flags that show or hide parts of the
 * entry. Each property setter stores the value and then calls OnPropertyChanged with that
 * property's exact name, so bound controls re-read it. No setter checks for equality, so assigning
 * the same value again still raises PropertyChanged. No property reads or changes another one.
 * Whoever fills the object decides which content and flags go together.
 */
using LaunchPad.DataModel;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace LaunchPad.Model
{
    /// <summary>
    /// 将聊天信息绑定于此处
    /// </summary>
    public class ChatMsg : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a public delegate field, not an event, so outside code can use plain assignment
        /// and replace every handler already attached. It can also invoke the field directly.
        /// </summary>
        public EventHandler Close;
        /// <summary>
        /// This starts as a fresh MessageInfos rather than null, so bindings and callers reach an
        /// object before anything is assigned.
        /// </summary>
        private MessageInfos _ListChatMessage = new MessageInfos();
        public MessageInfos ListChatMessage
        {
            get { return _ListChatMessage; }
            // Replacing the whole object notifies bindings. Changing members inside the current
            // MessageInfos does not raise PropertyChanged from this class.
            set { _ListChatMessage = value; this.OnPropertyChanged("ListChatMessage"); }
        }
        #region 聊天
        /// <summary>
        /// 跳转时使用的信息
        /// </summary>
        private MessageInfos _ChatMessage = new MessageInfos();
        public MessageInfos ChatMessage
        {
            get { return _ChatMessage; }
            set { _ChatMessage = value; this.OnPropertyChanged("ChatMessage"); }
        }

        /// <summary>
        /// 回复时使用的对象
        /// </summary>
        private MessageInfos _ReplyMessage = new MessageInfos();
        public MessageInfos ReplyMessage
        {
            get { return _ReplyMessage; }
            set { _ReplyMessage = value; this.OnPropertyChanged("ReplyMessage"); }
        }


        /// <summary>
        /// 回复消息的信息
        /// </summary>
        private FlowDocument _HuifuMessage = new FlowDocument();
        /// <summary>
        /// Each ChatMsg creates its own empty FlowDocuments. WPF lets a FlowDocument be hosted by
        /// only one viewer at a time, and it must be used on the thread that created it. So
        /// construct this object on the UI thread, and don't bind one document to two viewers.
        /// </summary>
        public FlowDocument HuifuMessage
        {
            get { return _HuifuMessage; }
            set { _HuifuMessage = value; this.OnPropertyChanged("HuifuMessage"); }
        }

        /// <summary>
        /// 语音聊天信息
        /// </summary>
        private FlowDocument _AudioMessage = new FlowDocument();
        public FlowDocument AudioMessage
        {
            get { return _AudioMessage; }
            set { _AudioMessage = value; this.OnPropertyChanged("AudioMessage"); }
        }

        /// <summary>
        /// 代码聊天信息
        /// </summary>
        private FlowDocument _CodeMessage = new FlowDocument();
        public FlowDocument CodeMessage
        {
            get { return _CodeMessage; }
            set { _CodeMessage = value; this.OnPropertyChanged("CodeMessage"); }
        }

        /// <summary>
        /// 文件和文本结合的聊天内容
        /// </summary>
        private FlowDocument _TextAndFileMessage = new FlowDocument();
        public FlowDocument TextAndFileMessage
        {
            get { return _TextAndFileMessage; }
            set { _TextAndFileMessage = value; this.OnPropertyChanged("TextAndFileMessage"); }
        }

        /// <summary>
        /// 任务分配右键WCF接收使用的实体类
        /// </summary>
        private MessageModel _AttachModel;

        /// <summary>
        /// Unlike the other message objects, this starts as null. A binding path that runs through
        /// it resolves to nothing until it is assigned.
        /// </summary>
        public MessageModel AttachModel
        {
            get { return _AttachModel; }
            set { _AttachModel = value; this.OnPropertyChanged("AttachModel"); }
        }


        /// <summary>
        /// 记录是否是退出默认群聊的信号
        /// 2021年5月9日调整为true,不再添加QQ截图置顶消息
        /// </summary>
        private bool _IsQuit = true;
        /// <summary>
        /// This is the only bool here that starts as true. Every other flag in the class starts as
        /// false.
        /// </summary>
        public bool IsQuit
        {
            get { return _IsQuit; }
            set { _IsQuit = value; this.OnPropertyChanged("IsQuit"); }
        }

        #region 图片
        private ImageSource _image;
        /// <summary>
        /// 头像
        /// </summary>
        public ImageSource HeardImage
        {
            get { return _image; }
            set { _image = value; OnPropertyChanged("HeardImage"); }
        }
        #endregion

        #region 语音聊天框

        /// <summary>
        /// 语音聊天的URL
        /// </summary>
        private string _VoiceUrl;
        public string VoiceUrl
        {
            get { return _VoiceUrl; }
            set { _VoiceUrl = value; this.OnPropertyChanged("VoiceUrl"); }
        }

        /// <summary>
        /// This backing field is public, so writing it directly skips PropertyChanged. Bound views
        /// only refresh when the AudioLength setter is used.
        /// </summary>
        public string _AudioLength;
        /// <summary>
        /// 语音长度，语音消息的展示内容“1’”
        /// </summary>
        public string AudioLength
        {
            get { return _AudioLength; }
            set { _AudioLength = value; this.OnPropertyChanged("AudioLength"); }
        }
        /// <summary>
        /// Like _AudioLength, this field is public, and writing it directly bypasses the
        /// notification that the AudioText setter raises.
        /// </summary>
        public string _AudioText;
        /// <summary>
        /// 语音内容
        /// </summary>
        public string AudioText
        {
            get { return _AudioText; }
            set { _AudioText = value; this.OnPropertyChanged("AudioText"); }
        }
        /// <summary>
        /// 每个聊天反馈的时间
        /// </summary>
        private string _Everychattime;
        /// <summary>
        /// The time is kept as a ready-made string. The class does no parsing or formatting, so
        /// whatever text the caller assigns is what gets shown.
        /// </summary>
        public string Everychattime
        {
            get { return _Everychattime; }
            set { _Everychattime = value; this.OnPropertyChanged("Everychattime"); }
        }
        /// <summary>
        /// 微信的用户名字
        /// </summary>
        private string _WechatUserName;
        public string WechatUserName
        {
            get { return _WechatUserName; }
            set { _WechatUserName = value; this.OnPropertyChanged("WechatUserName"); }
        }

        /// <summary>
        /// 微信的名字
        /// </summary>
        private string _UserId;
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; this.OnPropertyChanged("UserId"); }
        }
        #endregion

        #region 文件消息框


        /// <summary>
        /// 文件名称
        /// </summary>
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; this.OnPropertyChanged("FileName"); }
        }

        /// <summary>
        /// 文件转换中的状态
        /// </summary>
        private string _Transformationstate;
        /// <summary>
        /// This is a free-form string with no fixed set of values. Any meaning comes only from what
        /// callers assign and what the view compares it against.
        /// </summary>
        public string Transformationstate
        {
            get { return _Transformationstate; }
            set { _Transformationstate = value; this.OnPropertyChanged("Transformationstate"); }
        }

        private ImageSource _FileImage;
        /// <summary>
        /// 文件图片
        /// </summary>
        public ImageSource FileImage
        {
            get { return _FileImage; }
            set { _FileImage = value; OnPropertyChanged("FileImage"); }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        private string _FileSize;
        public string FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; this.OnPropertyChanged("FileSize"); }
        }

        /// <summary>
        /// This starts as a new Filedetail, so FileDocumentId is non-null until someone assigns
        /// null.
        /// </summary>
        private Filedetail _FileDocumentId = new Filedetail();
        /// <summary>
        /// 文档的统一ID
        /// </summary>
        public Filedetail FileDocumentId
        {
            get { return _FileDocumentId; }
            set { _FileDocumentId = value; this.OnPropertyChanged("FileDocumentId"); }
        }

        /// <summary>
        /// 流程状态是已展开还是关闭
        /// </summary>
        private bool _IsOpen;
        public bool IsOpen
        {
            get { return _IsOpen; }
            set { _IsOpen = value; this.OnPropertyChanged("IsOpen"); }
        }

        private bool _IsCanReplay;
        /// <summary>
        /// 消息是否是回复的消息
        /// </summary>
        public bool IsCanReplay
        {
            get { return _IsCanReplay; }
            set { _IsCanReplay = value; this.OnPropertyChanged("IsCanReplay"); }
        }

        #endregion

        #region 隐藏属性

        /// <summary>
        /// 是否展示文件和文本框结合的聊天内容
        /// </summary>
        private bool _TextAndFileIsHide;
        /// <summary>
        /// Each visibility flag is independent. Setting one never changes another, and all of them
        /// start as false, so a caller showing one kind of content must clear or set the others
        /// itself.
        /// </summary>
        public bool TextAndFileIsHide
        {
            get { return _TextAndFileIsHide; }
            set { _TextAndFileIsHide = value; this.OnPropertyChanged("TextAndFileIsHide"); }
        }


        /// <summary>
        /// 是否展示语音聊天框
        /// </summary>
        private bool _VoiceVisibility;
        public bool VoiceVisibility
        {
            get { return _VoiceVisibility; }
            set { _VoiceVisibility = value; this.OnPropertyChanged("VoiceVisibility"); }
        }

        /// <summary>
        /// 回复消息隐藏处理
        /// </summary>
        private bool _HuifuIsHide;
        public bool HuifuIsHide
        {
            get { return _HuifuIsHide; }
            set { _HuifuIsHide = value; this.OnPropertyChanged("HuifuIsHide"); }
        }

        /// <summary>
        /// 是否要隐藏部分内容
        /// </summary>
        private bool _TextBoxIsHide;
        public bool TextBoxIsHide
        {
            get { return _TextBoxIsHide; }
            set { _TextBoxIsHide = value; this.OnPropertyChanged("TextBoxIsHide"); }
        }

        /// <summary>
        /// 查看按钮是否隐藏
        /// </summary>
        private bool _ViewIsHide;
        public bool ViewIsHide
        {
            get { return _ViewIsHide; }
            set { _ViewIsHide = value; this.OnPropertyChanged("ViewIsHide"); }
        }

        /// <summary>
        /// 撤回按钮是否隐藏
        /// </summary>
        private bool _WithdrawIsHide;
        public bool WithdrawIsHide
        {
            get { return _WithdrawIsHide; }
            set { _WithdrawIsHide = value; this.OnPropertyChanged("WithdrawIsHide"); }
        }

        /// <summary>
        /// 修改按钮是否隐藏
        /// </summary>
        private bool _EditIsHide;
        public bool EditIsHide
        {
            get { return _EditIsHide; }
            set { _EditIsHide = value; this.OnPropertyChanged("EditIsHide"); }
        }

        /// <summary>
        /// 三角标是否隐藏
        /// </summary>
        private bool _TriangleIsHide;
        public bool TriangleIsHide
        {
            get { return _TriangleIsHide; }
            set { _TriangleIsHide = value; this.OnPropertyChanged("TriangleIsHide"); }
        }

        /// <summary>
        /// “顶”按钮是否隐藏
        /// </summary>
        private bool _DingIsHide;
        public bool DingIsHide
        {
            get { return _DingIsHide; }
            set { _DingIsHide = value; this.OnPropertyChanged("DingIsHide"); }
        }

        /// <summary>
        /// 回复消息的次数
        /// </summary>
        private string _ReplayCount;
        /// <summary>
        /// The reply count is text, not a number. Incrementing it means parsing it, adding to it
        /// and assigning a new string; the class does none of this.
        /// </summary>
        public string ReplayCount
        {
            get { return _ReplayCount; }
            set { _ReplayCount = value; this.OnPropertyChanged("ReplayCount"); }
        }

        /// <summary>
        /// 回复的文案是否隐藏
        /// </summary>
        private bool _ReplayIsHide;
        public bool ReplayIsHide
        {
            get { return _ReplayIsHide; }
            set { _ReplayIsHide = value; this.OnPropertyChanged("ReplayIsHide"); }
        }

        /// <summary>
        /// 是否展示图片
        /// </summary>
        private bool _ImageIsHide;
        public bool ImageIsHide
        {
            get { return _ImageIsHide; }
            set { _ImageIsHide = value; this.OnPropertyChanged("ImageIsHide"); }
        }

        /// <summary>
        /// 是否展示文件
        /// </summary>
        private bool _FileIsHide;
        public bool FileIsHide
        {
            get { return _FileIsHide; }
            set { _FileIsHide = value; this.OnPropertyChanged("FileIsHide"); }
        }

        /// <summary>
        /// 是否展示表情
        /// </summary>
        private bool _EmojiIsHide;
        public bool EmojiIsHide
        {
            get { return _EmojiIsHide; }
            set { _EmojiIsHide = value; this.OnPropertyChanged("EmojiIsHide"); }
        }

        /// <summary>
        /// 是否展示时间
        /// </summary>
        private bool _TimeIsHide;
        public bool TimeIsHide
        {
            get { return _TimeIsHide; }
            set { _TimeIsHide = value; this.OnPropertyChanged("TimeIsHide"); }
        }

        /// <summary>
        /// 是否展示StackPane
        /// </summary>
        private bool _StackPaneIsHide;
        public bool StackPaneIsHide
        {
            get { return _StackPaneIsHide; }
            set { _StackPaneIsHide = value; this.OnPropertyChanged("StackPaneIsHide"); }
        }


        #endregion

        #region 图片信息
        /// <summary>
        /// This stays null until an image is assigned. A bound Image control shows nothing while it
        /// is null.
        /// </summary>
        private ImageSource _ImageMessage;
        /// <summary>
        /// 图片信息
        /// </summary>
        public ImageSource ImageMessage
        {
            get { return _ImageMessage; }
            set { _ImageMessage = value; OnPropertyChanged("ImageMessage"); }
        }


        private string _ImageId;
        /// <summary>
        /// 图片ID
        /// </summary>
        public string ImageId
        {
            get { return _ImageId; }
            set { _ImageId = value; OnPropertyChanged("ImageId"); }
        }
        #endregion

        #region 文本信息

        /// <summary>
        /// Editing blocks inside the current document changes what its host shows without any
        /// PropertyChanged. Assigning a new FlowDocument raises "Message", so bindings switch to
        /// the new instance.
        /// </summary>
        private FlowDocument _message = new FlowDocument();
        /// <summary>
        /// 消息
        /// </summary>
        public FlowDocument Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }


        /// <summary>
        /// This starts as an empty string rather than null, so reading its Length or calling
        /// methods on it is safe until someone assigns null.
        /// </summary>
        private string _TextMessage = "";
        /// <summary>
        /// 文本信息
        /// </summary>
        public string TextMessage
        {
            get { return _TextMessage; }
            set { _TextMessage = value; this.OnPropertyChanged("TextMessage"); }
        }

        /// <summary>
        /// This is left at the enum's default value of 0, which is FlowDirection.LeftToRight, until
        /// a caller sets it.
        /// </summary>
        private FlowDirection _flowDir;
        /// <summary>
        /// 富文本排版方向设置
        /// </summary>
        public FlowDirection FlowDir
        {
            get { return _flowDir; }
            set { _flowDir = value; OnPropertyChanged("FlowDir"); }
        }

        /// <summary>
        /// WPF bindings subscribe here. One instance can be shared by several bound controls, and
        /// they are all notified together.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each setter in this class passes its own property name explicitly, and each passed name
        /// matches its property exactly. A misspelt name would raise the event, but no binding
        /// would refresh. If called with no argument, CallerMemberName fills in the calling
        /// member's name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The null-conditional reads the delegate once, so having no subscribers is a no-op
            // rather than an exception. Handlers run synchronously on the thread that called the
            // setter.
            PropertyChanged?.Invoke(
                this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This is null until assigned. A Background bound to it paints nothing in that state.
        /// </summary>
        private Brush _tbColor;
        /// <summary>
        /// 消息框背景颜色
        /// </summary>
        public Brush TbColor
        {
            get => _tbColor;
            set
            {
                _tbColor = value; OnPropertyChanged("TbColor");

            }
        }
        #endregion
        #endregion
    }
}
