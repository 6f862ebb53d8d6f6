using LaunchPad.Command;
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.View;
using System.Collections.Generic;
using System.Windows;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 新建讨论/编辑讨论窗口的视图模型
    /// </summary>
    public class ProblemViewVM : NotificationObject
    {
        private readonly ApiInterface Interface = MyServiceProvider.GetService<ApiInterface>();

        /// <param name="isFirst">true 为新建讨论，false 为编辑当前打开的讨论</param>
        public ProblemViewVM(bool isFirst)
        {
            IsFirst = isFirst;
            GroupDescription = string.Empty;
            ConfirmCommand = new DelegateCommand(Confirm);
            if (!isFirst)
            {
                GroupModel group = Interface.GetProjectTalk(UserLogined.ProjectId);
                GroupName = group.Name;
                GroupDescription = group.Description ?? string.Empty;
                GroupTags = group.Tags ?? new List<string>();
                GroupFiles = group.Fileinfos ?? new List<GroupAttachModel>();
            }
        }

        public bool IsFirst { get; }

        public Window MainWindow { get; set; }

        public DelegateCommand ConfirmCommand { get; }

        private string _groupName;
        /// <summary>
        /// 讨论名称
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; RaisePropertyChanged("GroupName"); }
        }

        private string _groupDescription;
        /// <summary>
        /// 讨论描述
        /// </summary>
        public string GroupDescription
        {
            get { return _groupDescription; }
            set { _groupDescription = value; RaisePropertyChanged("GroupDescription"); }
        }

        /// <summary>
        /// 讨论的标签
        /// </summary>
        public List<string> GroupTags { get; } = new List<string>();

        /// <summary>
        /// 讨论的群文件
        /// </summary>
        public List<GroupAttachModel> GroupFiles { get; } = new List<GroupAttachModel>();

        /// <summary>
        /// 确定：新建讨论，或保存当前讨论的名称和描述，成功后关闭窗口
        /// </summary>
        private async void Confirm(object parameter)
        {
            if (string.IsNullOrWhiteSpace(GroupName))
            {
                new Tip("请输入讨论名称").ShowAndAutoClose();
                return;
            }
            GroupModel result = IsFirst
                ? await Interface.CreateNewGroup(new GroupCreateInModel { Name = GroupName, Description = GroupDescription })
                : await Interface.UpdateGroup(new GroupUpdateInModel { Id = UserLogined.ProjectId, Name = GroupName, Description = GroupDescription });
            if (string.IsNullOrEmpty(result?.Id))
            {
                new Tip(result?.ErrorMessage?.Message ?? "保存失败，请重试").ShowAndAutoClose();
                return;
            }
            MainWindow.DialogResult = true;
        }
    }
}
