using LaunchPad.Command;
using LaunchPad.Model;
using System.ComponentModel;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 标签窗口的视图模型
    /// </summary>
    public class TagCreateViewVM : NotificationObject
    {
        public TagCreateViewVM(BindingList<TagInfos> allTags)
        {
            AllTags = allTags;
        }

        /// <summary>
        /// 可选的标签，IsChecked 为选中的
        /// </summary>
        public BindingList<TagInfos> AllTags { get; }
    }
}
