/*
 * Opens attachment previews for the main window. Images go to a shared preview window, while
 * transformed documents and Bim models open in new OfficeView windows that load web viewer pages
 * from the service address. Images come from the local file store first; otherwise they are
 * downloaded from object storage and saved locally for next time. Preview windows are owned by
 * MainWindow, which must be set before use.
 */
using LaunchPad.View;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows.Controls;
using static System.Net.Mime.MediaTypeNames;
using System.Drawing;
using System.IO;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;
using LaunchPad.Model;
using LaunchPad.DataModel;
using FileType = LaunchPad.DataModel.FileType;
using LaunchPad.Service;
using LaunchPad.Interface;
using LocalUpdater.Model;
using LocalUpdater.Utils;

namespace LaunchPad.UIUtils
{
    public class ViewUtils
    {
        /// <summary>
        /// One loading tip shared across calls, shown only while an image has to be downloaded.
        /// </summary>
        private static Tip tip = new Tip("加载中...");
        /// <summary>
        /// A single preview window reused for every image; each call replaces its picture and size.
        /// </summary>
        public static PreviewPic picView = new PreviewPic();

        public static Window MainWindow { get; set; }
        #region 预览图片
        /// <summary>
        /// Only images, docs whose transform succeeded and Bim files open; anything else does
        /// nothing. Because the viewers are async void, this catch only sees exceptions thrown
        /// before their first await; the viewers catch the rest themselves.
        /// </summary>
        public static void ViewFile(GroupAttachModel attachModel)
        {
            try
            {
                if (attachModel.Type == FileType.Image)
                {
                    ViewImage(attachModel.OriginObjectKey);
                }
                else if (attachModel.Type == FileType.Doc && attachModel.Status == FileStatus.TransformSuccess)
                {
                    ViewPdf(attachModel);
                }
                else if (attachModel.Type == FileType.Bim)
                {
                    ViewDwg(attachModel);
                }
            }
            catch (Exception e)
            {
                LogUtils.ErrorLogTxt(e);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it and errors are logged here. The viewer URL
        /// carries a token fetched for the attachment Id.
        /// </summary>
        private async static void ViewDwg(GroupAttachModel attachModel)
        {
            try
            {
                var service = MyServiceProvider.GetService<ApiInterface>();
                var viewToken = await service.GetDwgFileViewTokenAsync(attachModel.Id);
                OfficeView view = new OfficeView(GlobalVariable.serviceadress + "/web/Viewers/Bimfaceviewer?viewToken=" + viewToken + "&originobjectkey=" + attachModel.OriginObjectKey, attachModel.Name);
                view.Forward.Visibility = Visibility.Hidden;
                view.Owner = MainWindow;
                view.Show();
            }
            catch (Exception e)
            {
                LogUtils.ErrorLogTxt(e);
            }
        }

        public async static void ViewImage(string originObjectKey)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(originObjectKey))
                {
                    return;
                }
                 
                // A local hit skips all network calls.
                Stream stream = LocalFileService.GetFile(originObjectKey);
                if (stream == null)
                {
                    tip.ShowAndAutoHide();
                    var Interface = MyServiceProvider.GetService<ApiInterface>();
            
                    var ossUrl=await Interface.GetFileOssPathAsync(originObjectKey);
                    stream = await Interface.GetStreamAsync(ossUrl);


                    // Copying to a MemoryStream gives the seekable stream that SaveFile needs and
                    // lets the network stream be closed at once.
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    stream.Close();

                    LocalFileService.SaveFile(originObjectKey, ms);
                    // SaveFile leaves ms at position 0, so the decoder reads the image from the
                    // start.
                    stream = ms;


                }
 
                BitmapImage bitmapImage = new BitmapImage();
                // OnLoad decodes the whole stream during EndInit, and Freeze makes the image
                // read-only so it can be shared across threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
                picView.Pic.Source = bitmapImage;
                double width = bitmapImage.Width;
                double height = bitmapImage.Height;
                // Clamps the window to 300 to 1200 wide and 450 to 800 tall. A 2000 by 300 image
                // gives a 1200 by 450 window.
                if (width > 1200)
                {
                    width = 1200;
                }
                if (width < 300)
                {
                    width = 300;
                }
                if (height > 800)
                {
                    height = 800;
                }
                if (height < 450)
 
                {
                    height = 450;
                }
                picView.Width = width;
                picView.Height = height;
                picView.Owner = MainWindow;
                picView.Show();
            }
            catch (System.Exception e)
            {
                LogUtils.ErrorLogTxt(e);
            }
        }
        #endregion

        #region 预览pdf

        /// <summary>
        /// Builds the viewer URL from the current project Id, the attachment's keys and the login
        /// token with its Bearer prefix removed.
        /// </summary>
        public static void ViewPdf(GroupAttachModel attachModel)
        {
            OfficeView view = new OfficeView(GlobalVariable.serviceadress +
                "/web/pdf/pdfviewer?groupId=" + UserLogined.ProjectId + "&documentId="
                + attachModel.Id + "&pdftagid=" + attachModel.PdfTagId + "&token=" + Tokken.Mytokken.Replace("Bearer ", "")
                + "&originobjectkey=" + attachModel.OriginObjectKey
                + "&TransformResultObjectKey=" + attachModel.TransformResultObjectKey
                , attachModel.Name);

            view.Owner = MainWindow;
            view.Show();
        }
        #endregion

    }
}
