/*
 * Lets the user check up to five tags from a list capped at twenty, add new tags of up to five
 * counted characters, and delete tags. The list is AllTags on TagCreateViewVM, which is the
 * window's DataContext. Each add or delete first calls ApiInterface and only then changes AllTags.
 * New tags are typed into the NewTag box that Tags_Click reveals, and are committed by a grid
 * click or by Enter.
 */
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using LaunchPad.ViewModel;
using Microsoft.AspNetCore.SignalR.Client;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace LaunchPad.View
{
    /// <summary>
    /// TagCreateView.xaml 的交互逻辑
    /// </summary>
    public partial class TagCreateView : Window
    {
        /// <summary>
        /// View model whose AllTags is both the list the window shows and the checked state that
        /// the confirm button counts.
        /// </summary>
        public TagCreateViewVM tagCreateVM;
        public ApiInterface Interface { get; set; }
        public TagCreateView(BindingList<TagInfos> alltags)
        {
            InitializeComponent();
            Interface = MyServiceProvider.GetService<ApiInterface>();
            tagCreateVM = new TagCreateViewVM(alltags);
            DataContext = tagCreateVM;
        }

        /// <summary>
        /// Confirm: counts the checked tags. For example, six checked shows a tip and keeps the
        /// window open, while five or fewer closes it with DialogResult true; setting DialogResult
        /// needs the window to have been opened with ShowDialog.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            int checkedCount = 0;
            foreach (TagInfos item in tagCreateVM.AllTags)
            {
                if (item.IsChecked)
                {
                    checkedCount++;
                }
            }
            if (checkedCount > 5)
            {
                Tip tipTool = new Tip("最多五个标签");
                tipTool.ShowAndAutoClose();
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();

        }
        /// <summary>
        /// DragMove lets the window be moved by pressing on this grid; it only works while the left
        /// mouse button is down.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Tags_Click(object sender, RoutedEventArgs e)
        {
            NewTag.Visibility = Visibility.Visible;
            NewTag.Focus();
        }

        /// <summary>
        /// Clicking the grid commits the typed tag. Checks run in this order: empty text just hides
        /// the box; a list already holding 20 tags keeps the text and shows a tip; a name already
        /// present clears and hides the box silently; more than five characters keeps the text and
        /// shows a tip.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (NewTag.Text != "")
                {
                    if (tagCreateVM.AllTags.Count >= 20)
                    {
                        Tip tipTool = new Tip("最多20个标签");
                        tipTool.ShowAndAutoClose();
                        return;
                    }
                    if (tagCreateVM.AllTags.FirstOrDefault(c => c.TagName == NewTag.Text) != null)
                    { 
                        NewTag.Text = "";
                        NewTag.Visibility = Visibility.Collapsed;
                        return;
                    }
                    if (this.NewTag.Text.Length > 5)
                    {
                        Tip tipTool = new Tip("只能输入5个字符");
                        tipTool.ShowAndAutoClose();
                        return;
                    }
                    // The new tag starts checked and takes its TagId from the id the server
                    // returns.
                    var model = new TagInfos();
                    model.TagName = NewTag.Text;
                    model.IsChecked = true;
                    UserTagsModel userTags = new UserTagsModel();
                    userTags.TagName = NewTag.Text;
                    // If this call fails, a tip shows: no tag is added and the box keeps its text.
                    var result = Interface.UserTagCreate(userTags);
                    if (result.Id == 0)
                    {
                        new Tip("创建标签失败，请重试").ShowAndAutoClose();
                        return;
                    }
                    model.TagId = result.Id.ToString();
                    tagCreateVM.AllTags.Add(model);
                }
                NewTag.Text = "";
                NewTag.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Enter commits the typed tag with the same cap, duplicate and length checks as
        /// Grid_MouseDown; Handled is set first so the key goes no further.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyStates == Keyboard.GetKeyStates(Key.Return))
                {
                    e.Handled = true;
                    if (NewTag.Text != "")
                    {
                        if (tagCreateVM.AllTags.Count >= 20)
                        {
                            Tip tipTool = new Tip("最多20个标签");
                            tipTool.ShowAndAutoClose();
                            return;
                        }
                        if (tagCreateVM.AllTags.FirstOrDefault(c => c.TagName == NewTag.Text) != null)
                        {
                            NewTag.Text = "";
                            NewTag.Visibility = Visibility.Collapsed;
                            return;
                        }
                        if (this.NewTag.Text.Length > 5)
                        {
                            Tip tipTool = new Tip("只能输入5个字符");
                            tipTool.ShowAndAutoClose();
                            return;
                        }
                        var model = new TagInfos();
                        model.TagName = NewTag.Text;
                        model.IsChecked = true;
                        UserTagsModel userTags = new UserTagsModel();
                        userTags.TagName = NewTag.Text;
                        var result = Interface.UserTagCreate(userTags);
                        model.TagId = result.Id.ToString();
                        tagCreateVM.AllTags.Add(model);
                    }
                    NewTag.Text = "";
                    NewTag.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Context-menu delete: the menu item's Tag carries the tag id as text, which is parsed to
        /// long for the server call. The local entry is removed only after the awaited delete
        /// returns, and it is matched by comparing TagId strings.
        /// </summary>
        private async void Delete_Tag(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            var id = item.Tag.ToString();
            await Interface.UserTagDelete(long.Parse(id));
            var model = tagCreateVM.AllTags.FirstOrDefault(c => c.TagId == id);
            if (model != null)
            {
                tagCreateVM.AllTags.Remove(model);
            }
        }

        /// <summary>
        /// Right-clicking a tag's CheckBox copies its Tag (the tag id) onto the delid button and
        /// opens the confirmation popup, which Button_Click_2 then acts on.
        /// </summary>
        private void MenuItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var ck = (CheckBox)sender;
            delid.Tag = ck.Tag;
            deletePopup.IsOpen = true;
        }

        /// <summary>
        /// Confirm button in the delete popup: follows the same flow as Delete_Tag, reading the id
        /// that MenuItem_MouseRightButtonUp stored on this button, then closes the popup.
        /// </summary>
        private async void Button_Click_2(object sender, RoutedEventArgs e)
        {
            Button item = (Button)sender;
            var id = item.Tag.ToString();
            await Interface.UserTagDelete(long.Parse(id));
            var model = tagCreateVM.AllTags.FirstOrDefault(c => c.TagId == id);
            if (model != null)
            {
                tagCreateVM.AllTags.Remove(model);
            }
            deletePopup.IsOpen = false;
        }

        /// <summary>
        /// Letters, spaces and characters in the checked Chinese range count toward the limit;
        /// digits and other symbols do not. For example, "ab 12cd" counts 5 and is kept, while
        /// "abcdef" counts 6 and becomes "abcde".
        /// </summary>
        private void TagTextChanged(object sender, TextChangedEventArgs e)
        {
            char[] chars = NewTag.Text.ToArray();
            int Chinese = 0, letter = 0, space = 0, newLine = 0;
            foreach (var item in chars)
            {
                if (item >= 'A' && item <= 'Z' || item >= 'a' && item <= 'z')//是字母 
                {
                    letter++;//统计字母数量 
                }
                if (item == ' ')//是空格 
                {
                    space++;//统计空格数量
                }
                if (item == '\n')//是换行 
                {
                    newLine++;//统计换行数量
                }
                if (item >= 0x4e00 && item <= 0x9fbb) //判断是否是汉字
                {
                    Chinese++; //统计汉字数量
                }
            }
            if (Chinese + letter + space > 5)
            {
                // A count above five means the text is longer than five characters, so
                // Substring(0, 5) stays in range. The reassignment fires TextChanged again, and
                // that pass counts five or fewer and stops.
                NewTag.Text = NewTag.Text.Substring(0, 5);
                Tip tip = new Tip("只能输入5个字符");
                // The tip is shown and closed on the UI thread through the dispatcher, while the
                // two-second wait runs on a pool thread so typing is not blocked.
                System.Threading.Tasks.Task.Run(() =>
                {
                    Application.Current.Dispatcher.Invoke(() => tip.Show());
                    System.Threading.Thread.Sleep(2000);
                    Application.Current.Dispatcher.Invoke(() => tip.Close());
                });
            }
        }
    }
}
