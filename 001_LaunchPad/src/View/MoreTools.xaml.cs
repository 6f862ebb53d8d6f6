/*
 * Lets the user pick one or more files of one kind (drawings, images or office documents) through
 * a file dialog, and hands the choice back by raising the Close event. Each button handler
 * replaces its own path list, fills it from the dialog, sets exactly one of the three kind flags
 * and then raises Close. A subscriber can then read the flag and the matching public list.
 * Cancelling the dialog returns early without raising Close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using LaunchPad.Interface;
using LaunchPad.Model;
using LaunchPad.Service;
using Newtonsoft.Json;

namespace LaunchPad.View
{
    /// <summary>
    /// MoreTools.xaml 的交互逻辑
    /// </summary>
    public partial class MoreTools : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Backing field for Selectitem; nothing else in this class reads or writes it.
        /// </summary>
        public object _selectitem;

        /// <summary>
        /// After a successful pick exactly one of these three flags is true; after a cancel they
        /// keep their previous values.
        /// </summary>
        public bool ispic;
        public bool isdoc;
        public bool isdwg;
        public List<string> ImagePaths;
        public List<string> DwgPaths;
        public List<string> DocPaths;
        public string FilePath;
        /// <summary>
        /// Raised with null event data once a selection has been stored, and not raised when the
        /// dialog is cancelled.
        /// </summary>
        public event EventHandler Close;
        public object Selectitem { get => _selectitem; set => _selectitem = value; }


        public MoreTools()
        {
            InitializeComponent();
        }

        private void Dwg_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list is replaced before the dialog opens, so a cancel leaves it empty while
                // the flags still describe the earlier pick.
                DwgPaths = new List<string>();
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Title = "打开";
                openFileDialog.Filter = "dwg文件|*.dwg";
                openFileDialog.Multiselect = true;
                openFileDialog.ShowDialog();
                // FileName stays empty when the dialog is dismissed without a choice, which is how
                // cancel is detected here; the result of ShowDialog itself is not checked.
                if (openFileDialog.FileName == "")
                {
                    return;
                }
                // With Multiselect on, FileNames holds every chosen path, so picking two drawings
                // gives a two-item list.
                foreach (var item in openFileDialog.FileNames)
                {
                    DwgPaths.Add(item);
                }
                isdoc = false;
                isdwg = true;
                ispic = false;
                Close(this, null);
            }
            catch (Exception ex)
            {

            }

        }

        private void Pic_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ImagePaths = new List<string>();
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Title = "打开";
                openFileDialog.Filter = "图片文件|*.jpg;*.png;*.ico;*.jpeg";
                openFileDialog.Multiselect = true;
                openFileDialog.ShowDialog();
                if (openFileDialog.FileName == "")
                {
                    return;
                }
                foreach (var item in openFileDialog.FileNames)
                {
                    ImagePaths.Add(item);
                }
                isdoc = false;
                isdwg = false;
                ispic = true;

                Close(this, null);
            }
            catch (Exception ex)
            {
                return;
            }

        }

        private void Files_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DocPaths = new List<string>();
                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                openFileDialog.Title = "打开";
                openFileDialog.Multiselect = true;
                openFileDialog.Filter = "文件|*.doc;*.docx;*.xls;*.xlsx;*.ppt;*.pptx;*.pdf";
                openFileDialog.ShowDialog();
                if (openFileDialog.FileName == "")
                {
                    return;
                }
                foreach (var item in openFileDialog.FileNames)
                {
                    DocPaths.Add(item);
                }
                isdoc = true;
                isdwg = false;
                ispic = false;

                Close(this, null);
            }

            catch (Exception ex)
            {
                return;
            }

        }
    }
}
