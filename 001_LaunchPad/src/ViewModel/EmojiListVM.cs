/*
 * Loads the emoji list from emoji.json into EmojiInfo items and reports each pick through the
 * Close callback.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;
using LaunchPad.Command;
using LaunchPad.Model;


namespace LaunchPad.ViewModel
{
    public class EmojiListVM : NotificationObject
    {
        public EventHandler Close;

        public EmojiInfo _SeletedEmoji = new EmojiInfo();
        public EmojiInfo SeletedEmoji
        {
            get { return _SeletedEmoji; }
            // Each assignment first calls Close, when set, with the chosen emoji as sender and
            // null event args, and only then raises the property change.
            set 
            {
                _SeletedEmoji = value;
                if (this.Close != null)
                    {
                    this.Close(value, null);
                    }
                RaisePropertyChanged("SeletedEmoji");
            }
        }
        public BindingList<EmojiInfo> EmojiInfos { get; set; }
        public UserControl emjiolist;
        public ListBox ListBox;
        

        public EmojiListVM(ListBox listBox)
        {
            this.ListBox=listBox;
            EmojiInfos = new BindingList<EmojiInfo>();
            // The relative path resolves against the process's current directory. A missing file
            // or invalid JSON throws out of the constructor.
            AllEmojiList allEmojiList= JsonConvert.DeserializeObject<AllEmojiList>(File.ReadAllText("emoji.json"));
            foreach (var item in allEmojiList.Emojis)
            {
                EmojiInfo emojiInfo = new EmojiInfo();
                emojiInfo.Code = item.Code;
                emojiInfo.Name = item.Name;
                this.EmojiInfos.Add(emojiInfo);
            }
        }
        //**********************************************属性改变回调********************************************//
        public new event PropertyChangedEventHandler PropertyChanged;
    }
}
