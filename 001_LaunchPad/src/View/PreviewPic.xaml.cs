/*
 * Shows one attachment image in a window sized to the picture and lets the user save it. The
 * attachment-based constructors ask ApiInterface for the file's URL, download the bytes
 * synchronously and decode them with ByteToImage; a failed decode leaves the default size. Saving
 * re-encodes the shown image as PNG. Closing only hides the window and drops the image, so the
 * same instance can be shown again.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using Newtonsoft.Json;

namespace LaunchPad.View
{
    /// <summary>
    /// PreviewPic.xaml 的交互逻辑
    /// </summary>
    public partial class PreviewPic : Window
    {
        public PreviewPic(LaunchPad.Model.MessageInfos docinfo)
        {
            InitializeComponent();
            Interface = MyServiceProvider.GetService<ApiInterface>();
            // The download blocks the calling thread until all bytes arrive, and a network error
            // escapes the constructor.
            var imageUrl = Interface.GetFileOssPath(docinfo.AttachmentId);
            System.Net.WebClient MyWebClient = new System.Net.WebClient();
            Byte[] imageData = MyWebClient.DownloadData(imageUrl);
            Pic.Source = ByteToImage(imageData);
            if (Pic.Source == null)
            {
                return;
            }
            var imageWidth = Pic.Source.Width;
            // MaxWidth is set to the image's own width in device-independent units.
            this.MaxWidth = imageWidth;
            // Width is the image width less 40, at least 300 and at most 1200: 800 gives 760, 200
            // gives 300, and 2000 gives 1960, which is then capped to 1200.
            this.Width = imageWidth - 40 < 300 ? 300 : imageWidth - 40;


            if (this.Width > 1200)
            {
                this.Width = 1200;
            }
        }

        /// <summary>
        /// Leaves Interface unset and Pic empty.
        /// </summary>
        public PreviewPic()
        {
            InitializeComponent();
        }

        private ApiInterface Interface { get; set; }

        public PreviewPic(string attachmentId, string groupId)
        {

            InitializeComponent();
            Interface = MyServiceProvider.GetService<ApiInterface>();
            // Works like the MessageInfos constructor but does not set MaxWidth; groupId is not
            // used.
            var imageUrl = Interface.GetFileOssPath(attachmentId);
            System.Net.WebClient MyWebClient = new System.Net.WebClient();
            Byte[] imageData = MyWebClient.DownloadData(imageUrl);
            Pic.Source = ByteToImage(imageData);
            if (Pic.Source == null)
            {
                return;
            }
            var imageWidth = Pic.Source.Width;
            this.Width = imageWidth - 40 < 300 ? 300 : imageWidth - 40;


            if (this.Width > 1200)
            {
                this.Width = 1200;
            }
        }
        public System.Windows.Media.Imaging.BitmapImage ByteToImage(byte[] imageData)
        {
            BitmapImage bmp = new BitmapImage();
            try
            {
                using (MemoryStream memStream = new MemoryStream(imageData))
                {
                    bmp.BeginInit();
                    bmp.StreamSource = memStream;
                    // OnLoad reads the whole stream during EndInit, so the bitmap stays usable
                    // after the using block disposes the stream; Freeze then makes it read-only.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.EndInit();
                    bmp.Freeze();
                }
            }
            catch (Exception ex)
            {
                // Bytes that are not an image give null, which the callers check.
                return null;
            }

            return bmp;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                saveFileDialog.Filter = "Image Files (*.jpg;*.png)|*.jpg;*.png";
                // The name joins a fixed prefix with the current time in the full date-time
                // pattern; spaces are removed and colons become hyphens because colons are not
                // allowed in Windows file names.
                saveFileDialog.FileName = "项语图片" + DateTime.Now.ToString("F");


                saveFileDialog.FileName = saveFileDialog.FileName.Replace(" ", "");
                saveFileDialog.FileName = saveFileDialog.FileName.Replace(":", "-");
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;
                string path = saveFileDialog.FileName;
                // The image is always PNG-encoded, whichever extension the chosen name has.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create((BitmapSource)Pic.Source));
                using (FileStream stream = new FileStream(path, FileMode.Create))
                    encoder.Save(stream);


                Tip tip = new Tip("图片下载完成");
                tip.ShowAndAutoClose();
            }
            catch (Exception ex)
            {
                Tip tip = new Tip("图片下载失败，请重试");
                tip.ShowAndAutoClose();
            }
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps the window object alive for reuse;
        /// clearing Source drops the decoded image.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (Pic.Source != null)
                {
                    (Pic.Source as BitmapImage).StreamSource.Close();
                }
            }
            catch (Exception ex)
            {


            }

            Pic.Source = null;

            this.Hide();
            e.Cancel = true;

        }
    }
}
