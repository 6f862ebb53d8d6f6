// Stand-in for the WpfAnimatedGif package, which the package registry does not serve: decodes a
// GIF into full frames (each frame's offset and disposal honoured) and steps Image.Source through
// them with a DispatcherTimer, using the GIF's frame delays. It pauses while the Image is unloaded
// and stops when something else sets Image.Source.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WpfAnimatedGif
{
    /// <summary>Plays, pauses and seeks the animation on one Image (see ImageBehavior.GetAnimationController).</summary>
    public class ImageAnimationController
    {
        private static readonly TimeSpan DefaultDelay = TimeSpan.FromMilliseconds(100);
        private readonly List<ImageSource> _frames = new List<ImageSource>();
        private readonly List<TimeSpan> _delays = new List<TimeSpan>();
        private readonly Image _image;
        private readonly RepeatBehavior _repeat;
        private readonly TimeSpan _loop;
        private readonly DispatcherTimer _timer;
        private TimeSpan _played;
        private bool _playing;
        private int _index;

        internal ImageAnimationController(Image image, ImageSource source, RepeatBehavior repeat)
        {
            _image = image;
            _repeat = repeat;
            Decode(source);
            _loop = TimeSpan.FromTicks(_delays.Sum(delay => delay.Ticks));
            _timer = new DispatcherTimer(DispatcherPriority.Render, image.Dispatcher);
            _timer.Tick += OnTick;
            image.Loaded += OnLoaded;
            image.Unloaded += OnUnloaded;
            Show(0);
        }

        /// <summary>The number of frames (1 for an image that is not an animated GIF).</summary>
        public int FrameCount => _frames.Count;

        /// <summary>Plays from the current frame; once the repeat behavior has run out, starts over.</summary>
        public void Play()
        {
            _played = IsFinished ? TimeSpan.Zero : _played;
            _playing = true;
            Show(_index);
            _timer.IsEnabled = _frames.Count > 1;
        }

        /// <summary>Stops on the current frame.</summary>
        public void Pause() => _timer.IsEnabled = _playing = false;

        /// <summary>Shows frame <paramref name="index"/> (clamped to the frames); playing goes on from there.</summary>
        public void GotoFrame(int index) => Show(Math.Max(0, Math.Min(index, _frames.Count - 1)));

        internal void Dispose()
        {
            Pause();
            _image.Loaded -= OnLoaded;
            _image.Unloaded -= OnUnloaded;
        }

        private bool IsFinished => _repeat.HasDuration ? _played >= _repeat.Duration
            : _repeat.HasCount && _played.Ticks >= _repeat.Count * _loop.Ticks;

        private void Show(int index)
        {
            _index = index;
            _image.Source = _frames[index];
            _timer.Interval = _delays[index];
        }

        // Advances one frame, unless someone else has set Image.Source (then that image stays) or
        // the repeat behavior has run out (then the last frame stays).
        private void OnTick(object sender, EventArgs e)
        {
            _played += _delays[_index];
            if (!ReferenceEquals(_image.Source, _frames[_index]) || IsFinished)
            {
                Pause();
                return;
            }
            Show((_index + 1) % _frames.Count);
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => _timer.IsEnabled = _playing && _frames.Count > 1;
        private void OnUnloaded(object sender, RoutedEventArgs e) => _timer.Stop();

        // Fills _frames and _delays; the source itself is the only frame when it is not a readable
        // GIF with several frames.
        private void Decode(ImageSource source)
        {
            try
            {
                DecodeGif(OpenDecoder(source));
            }
            catch (Exception)
            {
                _frames.Clear();
                _delays.Clear();
            }
            if (_frames.Count == 0)
            {
                _frames.Add(source);
                _delays.Add(DefaultDelay);
            }
        }

        // Each GIF frame drawn over what the earlier ones left, on a canvas of the GIF's logical
        // screen size (or the first frame's size when the GIF does not give it).
        private void DecodeGif(BitmapDecoder decoder)
        {
            if (!(decoder is GifBitmapDecoder) || decoder.Frames.Count < 2)
            {
                return;
            }
            var screen = decoder.Metadata as BitmapMetadata;
            var full = new Rect(0, 0, Meta(screen, "/logscrdesc/Width", decoder.Frames[0].PixelWidth),
                Meta(screen, "/logscrdesc/Height", decoder.Frames[0].PixelHeight));
            BitmapSource canvas = null;
            foreach (BitmapFrame frame in decoder.Frames)
            {
                var data = frame.Metadata as BitmapMetadata;
                var area = new Rect(Meta(data, "/imgdesc/Left", 0), Meta(data, "/imgdesc/Top", 0), frame.PixelWidth, frame.PixelHeight);
                BitmapSource below = canvas, composed = Render(full, below, null, frame, area);
                _frames.Add(composed);
                // Delay in 1/100 s; 0 or 1 (as browsers do) means 100 ms.
                int delay = Meta(data, "/grctlext/Delay", 0);
                _delays.Add(delay > 1 ? TimeSpan.FromMilliseconds(delay * 10) : DefaultDelay);
                // Disposal 2 (restore background) clears the frame's area for the next frame, 3
                // (restore previous) keeps the canvas from before this frame, others keep the frame.
                int disposal = Meta(data, "/grctlext/Disposal", 0);
                canvas = disposal == 2 ? Render(full, composed, area, null, area) : disposal == 3 ? below : composed;
            }
        }

        // The decoder behind a BitmapFrame (what XAML makes of a URI string) or a BitmapImage (its
        // UriSource or StreamSource); null when there is none.
        private static BitmapDecoder OpenDecoder(ImageSource source)
        {
            switch (source)
            {
                case BitmapFrame frame:
                    return frame.Decoder;
                case BitmapImage bitmap when bitmap.UriSource != null:
                    Uri uri = bitmap.UriSource.IsAbsoluteUri ? bitmap.UriSource
                        : new Uri(bitmap.BaseUri ?? new Uri("pack://application:,,,/"), bitmap.UriSource);
                    return BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                case BitmapImage bitmap when bitmap.StreamSource != null && bitmap.StreamSource.CanSeek:
                    bitmap.StreamSource.Position = 0;
                    return BitmapDecoder.Create(bitmap.StreamSource, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
                default:
                    return null;
            }
        }

        // One integer metadata value, or the fallback when it is missing or unreadable.
        private static int Meta(BitmapMetadata data, string query, int fallback)
        {
            try
            {
                object value = data?.GetQuery(query);
                return value == null ? fallback : Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return fallback;
            }
        }

        // A full-size frozen bitmap: the canvas below (with the cleared area left transparent), then
        // the frame drawn at its area.
        private static BitmapSource Render(Rect full, BitmapSource below, Rect? cleared, BitmapSource frame, Rect area)
        {
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                // The clip leaves the cleared area out of the canvas below.
                dc.PushClip(cleared.HasValue ? new CombinedGeometry(GeometryCombineMode.Exclude,
                    new RectangleGeometry(full), new RectangleGeometry(cleared.Value)) : (Geometry)new RectangleGeometry(full));
                if (below != null)
                {
                    dc.DrawImage(below, full);
                }
                dc.Pop();
                if (frame != null)
                {
                    dc.DrawImage(frame, area);
                }
            }
            var bitmap = new RenderTargetBitmap((int)full.Width, (int)full.Height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
