using LaunchPad.Command;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using System.ComponentModel;
using System.Linq;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 标签窗口的视图模型：列出用户自己的标签，当前讨论已有的标签为选中
    /// </summary>
    public class TagCreateViewVM : NotificationObject
    {
        public TagCreateViewVM(BindingList<TagInfos> groupTags)
        {
            AllTags = new BindingList<TagInfos>();
            foreach (var tag in MyServiceProvider.GetService<ApiInterface>().GetMyTags())
            {
                AllTags.Add(new TagInfos
                {
                    TagId = tag.Id.ToString(),
                    TagName = tag.TagName,
                    IsChecked = groupTags.Any(c => c.TagName == tag.TagName)
                });
            }
        }

        /// <summary>
        /// 可选的标签，IsChecked 为选中的
        /// </summary>
        public BindingList<TagInfos> AllTags { get; }
    }
}
