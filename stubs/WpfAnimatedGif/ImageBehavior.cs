// Stand-in for the WpfAnimatedGif package, which the package registry does not serve: attached
// properties that play a GIF in an Image (see ImageAnimationController). Only what LaunchPad uses
// exists; RepeatBehavior and AutoStart are read when the animation starts, later changes are ignored.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]

namespace WpfAnimatedGif
{
    /// <summary>
    /// Attached properties and an attached event for animating a GIF in an <see cref="Image"/>.
    /// </summary>
    public static class ImageBehavior
    {
        /// <summary>The image to animate (a GIF plays, anything else is one frame); null stops and clears Source.</summary>
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnAnimatedSourceChanged));

        /// <summary>How long the animation plays: loops, a duration, or Forever (the default).</summary>
        public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.RegisterAttached(
            "RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior), new PropertyMetadata(RepeatBehavior.Forever));

        /// <summary>Whether the animation plays once loaded (default true) or waits on frame 0 for Play.</summary>
        public static readonly DependencyProperty AutoStartProperty = DependencyProperty.RegisterAttached(
            "AutoStart", typeof(bool), typeof(ImageBehavior), new PropertyMetadata(true));

        /// <summary>Raised on the Image (bubbling) once its animation controller exists.</summary>
        public static readonly RoutedEvent AnimationLoadedEvent = EventManager.RegisterRoutedEvent(
            "AnimationLoaded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageBehavior));

        private static readonly DependencyProperty AnimationControllerProperty = DependencyProperty.RegisterAttached(
            "AnimationController", typeof(ImageAnimationController), typeof(ImageBehavior), new PropertyMetadata(null));

        /// <summary>Gets the animated source.</summary>
        public static ImageSource GetAnimatedSource(Image image) => (ImageSource)image.GetValue(AnimatedSourceProperty);
        /// <summary>Sets the animated source (null stops the animation).</summary>
        public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

        /// <summary>Gets the repeat behavior.</summary>
        public static RepeatBehavior GetRepeatBehavior(Image image) => (RepeatBehavior)image.GetValue(RepeatBehaviorProperty);
        /// <summary>Sets the repeat behavior.</summary>
        public static void SetRepeatBehavior(Image image, RepeatBehavior value) => image.SetValue(RepeatBehaviorProperty, value);

        /// <summary>Gets whether the animation starts by itself.</summary>
        public static bool GetAutoStart(Image image) => (bool)image.GetValue(AutoStartProperty);
        /// <summary>Sets whether the animation starts by itself.</summary>
        public static void SetAutoStart(Image image, bool value) => image.SetValue(AutoStartProperty, value);

        /// <summary>The image's animation controller; null until the Image is loaded with an animated source.</summary>
        public static ImageAnimationController GetAnimationController(Image image) =>
            (ImageAnimationController)image.GetValue(AnimationControllerProperty);

        /// <summary>Adds a handler for <see cref="AnimationLoadedEvent"/>.</summary>
        public static void AddAnimationLoadedHandler(DependencyObject element, RoutedEventHandler handler) =>
            (element as UIElement)?.AddHandler(AnimationLoadedEvent, handler);
        /// <summary>Removes a handler for <see cref="AnimationLoadedEvent"/>.</summary>
        public static void RemoveAnimationLoadedHandler(DependencyObject element, RoutedEventHandler handler) =>
            (element as UIElement)?.RemoveHandler(AnimationLoadedEvent, handler);

        // Drops the old animation. The new one starts once the Image is loaded, so that properties
        // and handlers written after AnimatedSource in XAML are in place by then.
        private static void OnAnimatedSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var image = (Image)d;
            GetAnimationController(image)?.Dispose();
            image.ClearValue(AnimationControllerProperty);
            image.Loaded -= OnImageLoaded;
            if (e.NewValue == null)
            {
                image.Source = null;
            }
            else if (image.IsLoaded)
            {
                OnImageLoaded(image, null);
            }
            else
            {
                image.Loaded += OnImageLoaded;
            }
        }

        // Creates the controller, starts it if AutoStart, and raises AnimationLoaded.
        private static void OnImageLoaded(object sender, RoutedEventArgs e)
        {
            var image = (Image)sender;
            image.Loaded -= OnImageLoaded;
            ImageSource source = GetAnimatedSource(image);
            if (source == null)
            {
                return;
            }
            var controller = new ImageAnimationController(image, source, GetRepeatBehavior(image));
            image.SetValue(AnimationControllerProperty, controller);
            if (GetAutoStart(image))
            {
                controller.Play();
            }
            image.RaiseEvent(new RoutedEventArgs(AnimationLoadedEvent, image));
        }
    }
}
