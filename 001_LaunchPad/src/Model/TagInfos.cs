using LaunchPad.Command;

namespace LaunchPad.Model
{
    /// <summary>
    /// 标签
    /// </summary>
    public class TagInfos : NotificationObject
    {
        private string _tagId;
        public string TagId
        {
            get { return _tagId; }
            set { _tagId = value; RaisePropertyChanged("TagId"); }
        }

        private string _tagName;
        public string TagName
        {
            get { return _tagName; }
            set { _tagName = value; RaisePropertyChanged("TagName"); }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; RaisePropertyChanged("IsChecked"); }
        }
    }
}
