using LaunchPad.Command;
using System.Windows;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// 新建讨论/编辑讨论窗口的视图模型
    /// </summary>
    public class ProblemViewVM : NotificationObject
    {
        public ProblemViewVM(bool isFirst)
        {
            IsFirst = isFirst;
            GroupDescription = string.Empty;
        }

        /// <summary>
        /// true 为新建讨论，false 为编辑当前讨论
        /// </summary>
        public bool IsFirst { get; }

        public Window MainWindow { get; set; }

        private string _groupDescription;
        /// <summary>
        /// 讨论描述
        /// </summary>
        public string GroupDescription
        {
            get { return _groupDescription; }
            set { _groupDescription = value; RaisePropertyChanged("GroupDescription"); }
        }
    }
}
