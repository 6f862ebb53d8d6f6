/*
 * Holds one file entry for binding: a document id and a file name as plain auto-properties, plus a
 * thumbnail image. Only the thumbnail's setter raises PropertyChanged, so a bound view refreshes
 * when it is assigned later.
 */
using System.Security.Policy;
using System.Windows.Media;

namespace LaunchPad.Model
{
    public class AuxiliaryFile : System.ComponentModel.INotifyPropertyChanged
    {
        private ImageSource _ThumbnailUrl;
        public string DocumentId { get; set; }
        public string FileName { get; set; }
        public ImageSource ThumbnailUrl
        {
            get { return _ThumbnailUrl; }
            // Notifies on every assignment, including null or the same image.
            set { _ThumbnailUrl = value; OnPropertyChanged(nameof(ThumbnailUrl)); }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
