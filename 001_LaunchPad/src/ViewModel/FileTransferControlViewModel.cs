/*
 * Holds the state behind a file-transfer panel: a bindable list of ListData transfer items, the
 * selected item, and display properties that raise PropertyChanged through NotificationObject. The
 * constructor creates two commands that act on the selected item. ResumeCommand flips the item's
 * IsResume flag between started and paused. CancelMissionCommand asks for confirmation, flags the
 * item as cancelled and removes it from MissionList unless its status text marks it as finished.
 * Both commands do nothing while SelectedListData is null, so the view must bind the list's
 * selection to that property for them to work.
 */
using LaunchPad.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace LaunchPad.ViewModel
{
    /// <summary>
    /// Each setter stores the value and then raises PropertyChanged with a hard-coded name, so that
    /// string must match the property name exactly or bound controls will not refresh.
    /// </summary>
    public class FileTransferControlViewModel: NotificationObject
    {
        /// <summary>
        /// Getter-only, so the collection instance never changes. Being an ObservableCollection, a
        /// removal notifies any bound list. CancelMission is the only member here that removes
        /// items.
        /// </summary>
        public ObservableCollection<ListData> MissionList { get; } = new ObservableCollection<ListData>();
         private ListData _SelectedListData;
        /// <summary>
        /// The item both commands work on. Null means nothing is selected and makes PRMission and
        /// CancelMission return without effect.
        /// </summary>
        public ListData SelectedListData
        {
            get { return _SelectedListData; }
            set {
                _SelectedListData = value;
                RaisePropertyChanged("SelectedListData");
            }
        }
        private string _proName;
        public string ProName
        {
            get { return _proName; }
            set
            {
                _proName = value;
                RaisePropertyChanged("ProName");
            }
        }
        private string _desName;
        public string DesName
        {
            get { return _desName; }
            set
            {
                _desName = value;
                RaisePropertyChanged("DesName");
            }
        }
        private string _desSize;
        public string DesSize
        {
            get { return _desSize; }
            set
            {
                _desSize = value;
                RaisePropertyChanged("DesSize");
            }
        }
        /// <summary>
        /// This public field backs Speed, and assigning it directly skips the PropertyChanged call,
        /// so a bound view would keep showing the old value.
        /// </summary>
        public string speed;
        public string Speed
        {
            get { return speed; }
            set
            {
                speed = value;
                RaisePropertyChanged("Speed");
            }
        }
        private double _syncProcess;
        public double SyncProcess
        {
            get { return _syncProcess; }
            set
            {
                _syncProcess = value;
                RaisePropertyChanged("SyncProcess");
            }
        }
        private string _syncstatus;
        public string SyncStatus
        {
            get { return _syncstatus; }
            set
            {
                _syncstatus = value;
                RaisePropertyChanged("SyncStatus");
            }
        }

        private bool _isresume;
        public bool IsResume
        {
            get { return _isresume; }
            set
            {
                _isresume = value;
                RaisePropertyChanged("IsResume");
            }
        }

        private bool _cancel;
        public bool Cancel
        {
            get { return _cancel; }
            set
            {
                _cancel = value;
                RaisePropertyChanged("Cancel");
            }
        }

        private string _resumetxt;
        public string ResumeTXT
        {
            get { return _resumetxt; }
            set
            {
                _resumetxt = value;
                RaisePropertyChanged("ResumeTXT");
            }
        }

        private string _resumeVisible;
        public string ResumeVisible
        {
            get { return _resumeVisible; }
            set
            {
                _resumeVisible = value;
                RaisePropertyChanged("ResumeVisible");
            }
        }
        private string _cancelVisible;
        public string CancelVisible
        {
            get { return _cancelVisible; }
            set
            {
                _cancelVisible = value;
                RaisePropertyChanged("CancelVisible");
            }
        }

        public DelegateCommand ResumeCommand { get; set; }
        public DelegateCommand CancelMissionCommand { get; set; }
        /// <summary>
        /// Each command's ExecuteAction points at a method of this class. Both methods ignore the
        /// command parameter and read only SelectedListData.
        /// </summary>
        public FileTransferControlViewModel()
        {
            ResumeCommand = new DelegateCommand();
            ResumeCommand.ExecuteAction = new Action<object>(PRMission);
            CancelMissionCommand = new DelegateCommand();
            CancelMissionCommand.ExecuteAction = new Action<object>(CancelMission);

        }
        /// <summary>
        /// Toggles the selected item's IsResume flag: true becomes false (pause) and false becomes
        /// true (start). Only the flag changes; ResumeTXT and the other display text keep their
        /// values.
        /// </summary>
        public void PRMission(object parameter)
        {
            if (SelectedListData != null)
            {
                if (SelectedListData.IsResume == true)//暂停
                {
                    SelectedListData.IsResume = false;
                    return;
                }
                else if (SelectedListData.IsResume == false)
                {
                    //启动
                    SelectedListData.IsResume = true;
                }
            }

        }
        /// <summary>
        /// 取消一个传输任务
        /// </summary>
        public void CancelMission(object parameter)
        {
            if (SelectedListData == null)
            {
                return;
            }
            // The modal OK/Cancel prompt blocks until the user answers. Its text asks the user to
            // confirm cancelling the current transfer.
            if (MessageBox.Show("确认取消当前传输任务？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Cancel is set before the status check, so an item whose transfer already
                // finished stays in the list but still carries Cancel = true.
                SelectedListData.Cancel = true;
                // Only the three exact finished-status strings keep the item. For example,
                // SyncStatus "同步完成" leaves it listed, while null or any other text removes it.
                if (SelectedListData != null && (SelectedListData.SyncStatus != "上传成功！" && SelectedListData.SyncStatus != "文件秒传！" && SelectedListData.SyncStatus != "同步完成"))
                {
                    MissionList.Remove(SelectedListData);
                }
            }
            else
            {
                // Dismissing the dialog with Cancel writes false, which clears a flag that an
                // earlier confirmation set.
                SelectedListData.Cancel = false;
            }

        }

        /// <summary>
        /// 数据体
        /// </summary>
        public class ListData: NotificationObject
        {
            /// <summary>
            /// A new item starts in the running, uncancelled state: IsResume is true and the button
            /// text reads "暂停". This is the state PRMission switches to paused.
            /// </summary>
            public ListData()
            {
                ResumeTXT = "暂停";
                IsResume = true;
                Cancel = false;
            }

            /// <summary>
            /// ProName, DesName and DesSize are plain auto-properties without notification, so
            /// later changes are not pushed to a bound view.
            /// </summary>
            public string ProName { get; set; }
            public string DesName { get; set; }
            public string DesSize { get; set; }
            public string speed;
            public string Speed
            {
                get { return speed; }
                set
                {
                    speed = value;
                    RaisePropertyChanged("Speed");
                }
            }
            private double _syncProcess;
            public double SyncProcess
            {
                get { return _syncProcess; }
                set
                {
                    _syncProcess = value;
                    RaisePropertyChanged("SyncProcess");
                }
            }
            private string _syncstatus;
            public string SyncStatus
            {
                get { return _syncstatus; }
                set
                {
                    _syncstatus = value;
                    RaisePropertyChanged("SyncStatus");
                }
            }
            /// <summary>
            /// Unlike Speed, SyncProcess and SyncStatus, these two flags raise no PropertyChanged.
            /// The changes PRMission and CancelMission make to them are stored but not announced to
            /// bindings.
            /// </summary>
            public bool IsResume { get; set; }
            public bool Cancel { get; set; }

            private string _resumetxt;
            public string ResumeTXT
            {
                get { return _resumetxt; }
                set
                {
                    _resumetxt = value;
                    RaisePropertyChanged("ResumeTXT");
                }
            }
            private string _resumeVisible;
            public string ResumeVisible
            {
                get { return _resumeVisible; }
                set
                {
                    _resumeVisible = value;
                    RaisePropertyChanged("ResumeVisible");
                }
            }
            private string _cancelVisible;
            public string CancelVisible
            {
                get { return _cancelVisible; }
                set
                {
                    _cancelVisible = value;
                    RaisePropertyChanged("CancelVisible");
                }
            }
        }
    }
}
