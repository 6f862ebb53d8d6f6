/*
 * Fills the reply-quote area of the main view from a message. Each method shows the quote text,
 * tags it with the message Id and writes a "name : content" summary to the view model. The static
 * quote, quotetxt and mainUCVM fields must be assigned before any method runs.
 */
using LaunchPad.DataModel;
using MaterialDesignThemes.Wpf;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;


namespace LaunchPad.UIUtils
{
    public class ReplyUtils
    {
        public static Chip quote ;
        public static ViewModel.MainUCViewModel mainUCVM;
        public static TextBlock quotetxt;
        public static string receiveMessage;
        /// <summary>
        /// Only summaries longer than 36 characters get the taller quote and are cut. A
        /// 40-character summary keeps 35 characters and gains three dots, 38 in all.
        /// </summary>
        public static void ReplyText(MessageModel message)
        {
            quote.Height = 30;
            mainUCVM.ReplayVisilility = true;
            quotetxt.Visibility = Visibility.Visible;
            quotetxt.Tag = message.Id;
            mainUCVM.ReplayComment = message.Creator.NickName + " : " + message.Content;
            if (mainUCVM.ReplayComment.Length > 20 && mainUCVM.ReplayComment.Length > 36)
            {
                quote.Height = 60;
                mainUCVM.ReplayComment = mainUCVM.ReplayComment.Substring(0, 35)+ "...";
            }
        }
        /// <summary>
        /// Shows a fixed label instead of the image content and never grows the quote.
        /// </summary>
        public static void ReplyImage(MessageModel message)
        {
            quote.Height = 30;
            mainUCVM.ReplayVisilility = true;
            quotetxt.Visibility = Visibility.Visible;
            quotetxt.Tag = message.Id;
            mainUCVM.ReplayComment = message.Creator.NickName + " : " +"图片";
        }

        /// <summary>
        /// Uses only the first attached file, so FileInfos needs at least one entry. Over 20
        /// characters the quote grows to 60, and over 36 the text is also cut. A 30-character
        /// summary stays whole at height 60.
        /// </summary>
        public static void ReplyFile(MessageModel message)
        {
            quote.Height = 30;
            mainUCVM.ReplayVisilility = true;
            quotetxt.Visibility = Visibility.Visible;
            quotetxt.Tag = message.Id;
            var fileName = message.FileInfos[0].Name;
            mainUCVM.ReplayComment = message.Creator.NickName + " : " + fileName;
            if (mainUCVM.ReplayComment.Length > 20)
            {
                quote.Height = 60;
                if (mainUCVM.ReplayComment.Length > 36)
                {
                    mainUCVM.ReplayComment = mainUCVM.ReplayComment.Substring(0, 35) + "...";
                }
            }
        }

    }
}
