/*
 * Holds the state of one chat message for data binding: identifying strings, sender and time,
 * several FlowDocument bodies, image and file details, and a set of boolean flags a view can read
 * to decide which parts to show. Every property is a plain get/set over its own backing field.
 * Only AudioMessage and IsOpen raise PropertyChanged through OnPropertyChanged. A bound view
 * therefore sees later changes to those two, while the others are not announced after the binding
 * first reads them.
 */
using LaunchPad.Service;
using System;
using System.Security.Policy;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LaunchPad.Model
{
    public class AllDingInfo : System.ComponentModel.INotifyPropertyChanged
    {
        private string _MessageId;
        /// <summary>
        /// Starts as a new instance, so ChatMessage is non-null until a caller assigns null.
        /// </summary>
        private MessageInfos _ChatMessage = new MessageInfos();
        /// <summary>
        /// These FlowDocument fields start as new empty documents, so a bound viewer gets a
        /// document object before any content is set.
        /// </summary>
        private FlowDocument _TextAndFileMessage = new FlowDocument();
        private FlowDocument _CodeMessage = new FlowDocument();
        /// <summary>
        /// This is a public delegate field rather than an event. Any code holding the object can
        /// replace or invoke its handler list directly, whereas an event only allows += and -= from
        /// outside the class.
        /// </summary>
        public System.EventHandler Close;
        private System.Windows.Media.ImageSource _image;
        private string _WechatUserName;
        private string _CreateTime;
        private string _UserId;
        private string _FileName;
        /// <summary>
        /// Typed as BitmapImage, unlike the ImageSource fields around it, so only that subclass can
        /// be assigned to FileImage.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapImage _FileImage;
        /// <summary>
        /// The size is kept as text, so any number formatting has to happen before assignment.
        /// </summary>
        private string _FileSize;
        private Filedetail _FileDocumentId;
        /// <summary>
        /// Backs IsOpen, one of the two properties whose setter raises PropertyChanged.
        /// </summary>
        private bool _IsOpen;
        /// <summary>
        /// These boolean flags and those below default to false, so each part they govern starts in
        /// its false state until a setter changes it.
        /// </summary>
        private bool _TextAndFileIsHide;

        private bool _VoiceVisibility;
        private bool _TextBoxIsHide;
        private bool _WithdrawIsHide;
        private bool _TriangleIsHide;
        private bool _ImageIsHide;
        private bool _FileIsHide;
        private bool _EmojiIsHide;
        private bool _TimeIsHide;
        private bool _StackPaneIsHide;
        private ImageSource _ImageMessage;
        private string _ImageId;
        private FlowDocument _AudioMessage = new FlowDocument();
        private FlowDocument _message = new FlowDocument();
        private string _TextMessage = "";

        public string MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; }
        }
        public MessageInfos ChatMessage
        {
            get { return _ChatMessage; }
            set { _ChatMessage = value; }
        }
        public System.Windows.Documents.FlowDocument TextAndFileMessage
        {
            get { return _TextAndFileMessage; }
            set { _TextAndFileMessage = value; }
        }
        public System.Windows.Documents.FlowDocument CodeMessage
        {
            get { return _CodeMessage; }
            set { _CodeMessage = value; }
        }
        public System.Windows.Documents.FlowDocument AudioMessage
        {
            get { return _AudioMessage; }
            // The field is assigned before notifying, so a handler that reads AudioMessage sees
            // the new document. There is no equality check, so assigning the same document again
            // still fires the event.
            set { _AudioMessage = value; OnPropertyChanged(nameof(AudioMessage)); }
        }
        public System.Windows.Media.ImageSource Image
        {
            get { return _image; }
            set { _image = value; }
        }
        public string WechatUserName
        {
            get { return _WechatUserName; }
            set { _WechatUserName = value; }
        }
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        public string UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }
        public BitmapImage FileImage
        {
            get { return _FileImage; }
            set { _FileImage = value; }
        }
        public string FileSize
        {
            get
            {
                return _FileSize;
            }
            set
            {

                _FileSize = value;
            }
        }
        public Filedetail FileDocumentId
        {
            get
            {
                return _FileDocumentId;
            }
            set
            {
                _FileDocumentId = value;
            }
        }
        public bool IsOpen
        {
            get
            {
                return _IsOpen;
            }
            set
            {
                // The same order applies here: store first, then notify, so listeners read the
                // updated value.
                _IsOpen = value;
                // This fires on every assignment, including one that leaves the value unchanged.
                OnPropertyChanged(nameof(IsOpen));
            }
        }
        public bool TextAndFileIsHide
        {
            get { return _TextAndFileIsHide; }
            set { _TextAndFileIsHide = value; }
        }
        public bool VoiceVisibility
        {
            get { return _VoiceVisibility; }
            set { _VoiceVisibility = value; }
        }
        public bool TextBoxIsHide
        {
            get
            {
                return _TextBoxIsHide;
            }
            set
            {
                _TextBoxIsHide = value;
            }
        }
        public bool WithdrawIsHide
        {
            get
            {
                return _WithdrawIsHide;
            }
            set
            {
                _WithdrawIsHide = value;
            }
        }
        public bool TriangleIsHide
        {
            get
            {
                return _TriangleIsHide;
            }
            set
            {
                _TriangleIsHide = value;
            }
        }
        public bool ImageIsHide
        {
            get { return _ImageIsHide; }
            set { _ImageIsHide = value; }
        }
        public bool FileIsHide
        {
            get { return _FileIsHide; }
            set { _FileIsHide = value; }
        }
        public bool EmojiIsHide
        {
            get { return _EmojiIsHide; }
            set { _EmojiIsHide = value; }
        }

        public bool TimeIsHide
        {
            get
            {
                return _TimeIsHide;
            }
            set
            {
                _TimeIsHide = value;
            }
        }
        public bool StackPaneIsHide
        {
            get { return _StackPaneIsHide; }
            set { _StackPaneIsHide = value; }
        }
        public ImageSource ImageMessage
        {
            get { return _ImageMessage; }
            set { _ImageMessage = value; }
        }
        public string ImageId
        {
            get { return _ImageId; }
            set { _ImageId = value; }
        }
        public FlowDocument Message
        {
            get
            {
                return _message;
            }
            set { _message = value; }
        }
        public string TextMessage
        {
            get
            {
                return _TextMessage;
            }
            set
            {
                _TextMessage = value;
            }
        }

        /// <summary>
        /// _flowDir defaults to FlowDirection.LeftToRight, the enum's zero value, and _tbColor
        /// defaults to null. Neither setter raises PropertyChanged.
        /// </summary>
        private System.Windows.FlowDirection _flowDir;
        private System.Windows.Media.Brush _tbColor;

        public System.Windows.FlowDirection FlowDir
        {
            get
            {
                return _flowDir;
            }
            set
            {
                _flowDir = value;
            }
        }

        /// <summary>
        /// The subscriber list is empty until a binding or other listener attaches; only
        /// AudioMessage and IsOpen trigger it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Callers in this class pass nameof explicitly. If a property setter calls it with no
        /// argument, CallerMemberName fills in that property's name.
        /// </summary>
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The null-conditional reads the delegate once. With no subscribers nothing runs, and
            // an unsubscribe that races this call cannot cause a null dereference.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public System.Windows.Media.Brush TbColor
        {
            get
            {
                return _tbColor;
            }
            set
            {
                _tbColor = value;
            }
        }
    }
}
