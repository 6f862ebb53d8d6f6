/*
 * Shows a project's drawing files as DwgInfo rows and uploads .dwg files the user picks. The
 * constructor and UploadDwg each call NewPostGet.GetDrawingList with the logged-in project and the
 * arguments 0 and 10. Each turns every returned DTO into a row that shares one default image. Each
 * also sets DwgIsnullVisibility to true only when no rows came back. UploadDwg uploads all chosen
 * files before it rebuilds DwgInfos.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using LaunchPad.Command;
using LaunchPad.Model;
using System.Collections.Generic;
using LaunchPad.Utilities;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LaunchPad.Service;

namespace LaunchPad.ViewModel
{
    public class DrawinglistVM : NotificationObject
    {
        /// <summary>
        /// UploadDwg clears and refills this same instance rather than replacing it, so anything
        /// bound to it sees the new rows.
        /// </summary>
        public ObservableCollection<DwgInfo> DwgInfos { get; set; }

        public DelegateCommand UploadDwgCommand { get; set; }

        public Interface.ApiInterface Interface { get; set; }
        private bool _DwgIsnullVisibility;
        /// <summary>
        /// 设置image的显示与否
        /// </summary>
        public bool DwgIsnullVisibility
        {
            get { return _DwgIsnullVisibility; }
            set
            {
                _DwgIsnullVisibility = value;
                RaisePropertyChanged("DwgIsnullVisibility");
            }
        }
        public DrawinglistVM()
        {
            this.Interface = MyServiceProvider.GetService<Interface.ApiInterface>();
            // Runs synchronously with no try. A failed request propagates out of the constructor,
            // and no view model is built.
            List<GetDrawingListOutDto> getDrawingListOutDtos = NewPostGet.GetDrawingList(UserLogined.ProjectId,  0, 10);
            UploadDwgCommand = new DelegateCommand();
            UploadDwgCommand.ExecuteAction = new Action<object>(UploadDwg);
            // One image instance is loaded once and shared by every row.
            BitmapImage defImage = MyBitmapUtils.Get("/Resources/Drawing.png", UriKind.Relative);
            DwgInfos = new ObservableCollection<DwgInfo>();
            foreach (var item in getDrawingListOutDtos)
            {
                DwgInfo dwg = new DwgInfo();
                dwg.Documentid = item.DocumentId.ToString();
                dwg.DwgName = item.FileName;
                dwg.DwgSize = item.FileSizeTxt;
                dwg.DwgImage = defImage;
                // The "d" format gives the current culture's short date pattern, so the text
                // differs with the machine's locale.
                dwg.DwgCreateTime = item.FileCreateTime.ToString("d");
                // Any ConvertStatus whose text is not exactly "Done" is shown as still converting.
                if(item.ConvertStatus.ToString() == "Done")
                {
                    dwg.DwgStatus = "转换已完成";
                }else
                {
                    dwg.DwgStatus = "转档中请稍后";
                }
                DwgInfos.Add(dwg);
            }
            if(DwgInfos.Count == 0)
            {
                DwgIsnullVisibility = true;
            }
            else
            {
                DwgIsnullVisibility = false;
            }
        }

        private void UploadDwg(object parameter)
        {
            try
            {
                System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Title = "打开";
                fileDialog.Filter = "dwg文件|*.dwg";
                fileDialog.Multiselect = true;
                // The result of ShowDialog is not read; the file name check below decides whether
                // to go on.
                fileDialog.ShowDialog();
                // Cancelling leaves FileName empty, which ends the command before any upload.
                if (fileDialog.FileName == "")
                {
                    return;
                }
                // Every picked file is uploaded on the calling thread, one after another, before the
                // success message appears.
                foreach (string fileName in fileDialog.FileNames)
                {
                    NewPostGet.DashBoardFileUpload(UserLogined.ProjectId, fileName);
                }
                System.Windows.MessageBox.Show("上传成功");
                //并异步更新UI
                BitmapImage defImage = MyBitmapUtils.Get("/Resources/Drawing.png", UriKind.Relative);
                // Task.Run returns at once, but Dispatcher.Invoke sends the whole refresh,
                // including the GetDrawingList request, back to the UI thread. As a result,
                // DwgInfos is only changed on the thread that owns its bindings.
                Task.Run(() =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        List<GetDrawingListOutDto> getDrawingListOutDtos = NewPostGet.GetDrawingList(UserLogined.ProjectId, 0, 10);
                        DwgInfos.Clear();
                        foreach (var item in getDrawingListOutDtos)
                        {
                            DwgInfo dwg = new DwgInfo();
                            dwg.Documentid = item.DocumentId.ToString();
                            dwg.DwgName = item.FileName;
                            dwg.DwgSize = item.FileSizeTxt;
                            dwg.DwgImage = defImage;
                            dwg.DwgCreateTime = item.FileCreateTime.ToString("d");
                            if (item.ConvertStatus.ToString() == "Done")
                            {
                                dwg.DwgStatus = "转换已完成";
                            }
                            else
                            {
                                dwg.DwgStatus = "转档中请稍后";
                            }
                            DwgInfos.Add(dwg);
                        }
                        if (DwgInfos.Count == 0)
                        {
                            DwgIsnullVisibility = true;
                        }
                        else
                        {
                            DwgIsnullVisibility = false;
                        }
                    }));
                });
            }
            catch (System.Exception)
            {

                // Failures from the dialog or the upload end here with a message. Exceptions
                // raised inside the background refresh do not reach this catch.
                System.Windows.MessageBox.Show("上传失败");
                return;
            }
        }
        //**********************************************属性改变回调********************************************//
        public new event PropertyChangedEventHandler PropertyChanged;
    }

}
