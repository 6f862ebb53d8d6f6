// Stand-in for the Capturescreen package, which the package registry does not serve. Screenshot
// copies the primary screen when it is created, shows that copy full-screen, and lets the user drag
// a rectangle with the left mouse button; on release the rectangle is cropped from the copy (an
// InteropBitmap in CaptureResult), IsOK becomes true and the window closes. Escape or a right click
// cancels. Only the primary monitor is captured; there is no toolbar, annotation, magnifier or
// clipboard copy.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Capturescreen
{
    /// <summary>
    /// A full-screen window for picking a region of the primary screen; show it with
    /// <see cref="Window.ShowDialog"/>, then read <see cref="IsOK"/> and <see cref="CaptureResult"/>.
    /// </summary>
    public partial class Screenshot : Window
    {
        private readonly Drawing.Bitmap _screen;
        private readonly Image _image = new Image { Stretch = Stretch.Fill };
        private readonly Rectangle _selection = new Rectangle
        {
            Stroke = Brushes.DodgerBlue,
            StrokeThickness = 2,
            Fill = new SolidColorBrush(Color.FromArgb(40, 30, 144, 255)),
            Visibility = Visibility.Collapsed,
        };
        private Point _start;

        /// <summary>
        /// Captures the primary screen now (before the window appears) and resets <see cref="IsOK"/>.
        /// </summary>
        public Screenshot()
        {
            IsOK = false;
            Drawing.Rectangle bounds = Forms.Screen.PrimaryScreen.Bounds;
            _screen = new Drawing.Bitmap(bounds.Width, bounds.Height);
            using (Drawing.Graphics graphics = Drawing.Graphics.FromImage(_screen))
            {
                graphics.CopyFromScreen(bounds.Location, Drawing.Point.Empty, bounds.Size);
            }
            _image.Source = Crop(Int32Rect.Empty);

            var overlay = new Canvas();
            overlay.Children.Add(_selection);
            var root = new Grid();
            root.Children.Add(_image);
            root.Children.Add(overlay);
            Content = root;

            // Covers the primary screen exactly (in device-independent units), above everything.
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            Cursor = Cursors.Cross;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            Closed += (sender, e) => _screen.Dispose();
        }

        /// <summary>
        /// True when the last Screenshot ended with a selected region, false when it was cancelled.
        /// </summary>
        public static bool IsOK { get; private set; }

        /// <summary>
        /// The selected region in screen pixels (an <see cref="InteropBitmap"/>), or null when cancelled.
        /// </summary>
        public BitmapSource CaptureResult { get; private set; }

        /// <summary>Starts a selection at the mouse.</summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _start = e.GetPosition(_image);
            Select(_start);
            _selection.Visibility = Visibility.Visible;
            CaptureMouse();
        }

        /// <summary>Stretches the selection to the mouse while the left button is down.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (IsMouseCaptured)
            {
                Select(e.GetPosition(_image));
            }
        }

        /// <summary>
        /// Ends the selection: a region of at least 2×2 pixels is cropped and the window closes; a
        /// plain click starts over.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!IsMouseCaptured)
            {
                return;
            }
            ReleaseMouseCapture();
            _selection.Visibility = Visibility.Collapsed;
            Int32Rect region = ToPixels(_start, e.GetPosition(_image));
            if (region.Width < 2 || region.Height < 2)
            {
                return;
            }
            CaptureResult = Crop(region);
            IsOK = true;
            Close();
        }

        /// <summary>A right click cancels.</summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            Cancel();
        }

        /// <summary>Escape cancels.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                Cancel();
            }
        }

        private void Cancel()
        {
            IsOK = false;
            CaptureResult = null;
            Close();
        }

        // Places the selection rectangle between _start and the given point.
        private void Select(Point end)
        {
            Canvas.SetLeft(_selection, Math.Min(_start.X, end.X));
            Canvas.SetTop(_selection, Math.Min(_start.Y, end.Y));
            _selection.Width = Math.Abs(end.X - _start.X);
            _selection.Height = Math.Abs(end.Y - _start.Y);
        }

        // Converts two points on the shown image to a pixel rectangle of the capture, clamped to it.
        private Int32Rect ToPixels(Point a, Point b)
        {
            double scaleX = _screen.Width / Math.Max(1, _image.ActualWidth);
            double scaleY = _screen.Height / Math.Max(1, _image.ActualHeight);
            int Clamp(double value, int max) => (int)Math.Max(0, Math.Min(max, Math.Round(value)));
            int left = Clamp(Math.Min(a.X, b.X) * scaleX, _screen.Width);
            int top = Clamp(Math.Min(a.Y, b.Y) * scaleY, _screen.Height);
            int right = Clamp(Math.Max(a.X, b.X) * scaleX, _screen.Width);
            int bottom = Clamp(Math.Max(a.Y, b.Y) * scaleY, _screen.Height);
            return new Int32Rect(left, top, right - left, bottom - top);
        }

        // The capture (or the given region of it; Int32Rect.Empty for all) as an InteropBitmap.
        private BitmapSource Crop(Int32Rect region)
        {
            IntPtr bitmap = _screen.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(bitmap, IntPtr.Zero, region, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(bitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);
    }
}
