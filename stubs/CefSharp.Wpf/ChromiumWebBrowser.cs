// Stand-in for the CefSharp.Wpf package (namespace CefSharp.Wpf), which the package registry does
// not serve. ChromiumWebBrowser renders no page: it shows its address as grey text. Setting Address
// (once the control is loaded) fetches the page over HTTP(S), following HTTP redirects, and then
// raises FrameLoadEnd with the address it ended on, so code that scrapes the page source or reads a
// redirect's address still works; JavaScript, navigation by script, input and printing do not exist
// here.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace CefSharp.Wpf
{
    /// <summary>
    /// A browser control that loads <see cref="Address"/> without rendering it.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        /// <summary>
        /// Identifies the <see cref="Address"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new FrameworkPropertyMetadata(null, (d, e) => ((ChromiumWebBrowser)d).OnAddressChanged()));

        // Written on the UI thread, read from any thread through MainFrame.
        private volatile PageFrame _mainFrame = new PageFrame(null);

        static ChromiumWebBrowser()
        {
            // Default look: a light grey box with the address in it.
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetValue(TextBlock.MarginProperty, new Thickness(8));
            text.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            text.SetValue(TextBlock.ForegroundProperty, Brushes.Gray);
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Address))
            {
                RelativeSource = RelativeSource.TemplatedParent,
                StringFormat = "{0}\n(page not rendered: no browser engine in this build)",
            });
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, Brushes.WhiteSmoke);
            border.AppendChild(text);
            var template = new ControlTemplate(typeof(ChromiumWebBrowser)) { VisualTree = border };
            template.Seal();
            TemplateProperty.OverrideMetadata(typeof(ChromiumWebBrowser), new FrameworkPropertyMetadata(template));
        }

        /// <summary>
        /// Creates the control; an address set before it is loaded is loaded when it is.
        /// </summary>
        public ChromiumWebBrowser()
        {
            Loaded += (sender, e) => Load();
        }

        /// <summary>
        /// Raised on a thread-pool thread when the page at <see cref="Address"/> has been fetched
        /// (at once for an address that is not HTTP(S)), whether or not the fetch succeeded, with the
        /// address its redirects ended on.
        /// </summary>
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;

        /// <summary>
        /// The address to load. Setting a new value on a loaded control starts the load; setting the
        /// same value again does nothing.
        /// </summary>
        public string Address
        {
            get => (string)GetValue(AddressProperty);
            set => SetValue(AddressProperty, value);
        }

        /// <inheritdoc />
        public IFrame MainFrame => _mainFrame;

        private void OnAddressChanged()
        {
            if (IsLoaded)
            {
                Load();
            }
        }

        // Starts a fetch of Address unless it is already the main frame's address (the control is
        // loaded again after being unloaded, for instance).
        private void Load()
        {
            string address = Address;
            if (string.IsNullOrEmpty(address) || address == _mainFrame.Url)
            {
                return;
            }
            var frame = new PageFrame(address);
            _mainFrame = frame;
            frame.GetSourceAsync().ContinueWith(
                _ => FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(frame.LoadedUrl)), TaskScheduler.Default);
        }
    }
}
