/*
 * Plays a voice attachment when its animated icon is clicked, through one MediaElement shared by
 * every instance, so only one voice sounds at a time. A click on an idle instance stops whatever
 * an earlier instance started, then plays this one's audio; a click on a playing instance stops
 * it. The audio is read from a LocalVoice folder under the current directory and is first
 * downloaded there through the injected API if absent. Static fields hold the running animation
 * controller and the last instance started, and the end of playback puts the icon back on its
 * resting frame.
 */
using CefSharp;
using LaunchPad.DataModel;
using LaunchPad.Interface;
using LaunchPad.ViewModel;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;

namespace LaunchPad.View
{
    /// <summary>
    /// AllAudio.xaml 的交互逻辑
    /// </summary>
    public partial class AllAudio : UserControl
    {
        /// <summary>
        /// Resolved once per instance from the application's service provider and used only to
        /// fetch and download missing audio.
        /// </summary>
        private ApiInterface Interface { get; set; }

        public bool IsPlay;
        /// <summary>
        /// Static, so every instance drives the same player and starting one voice replaces the
        /// source of another.
        /// </summary>
        public static MediaElement media = new MediaElement();
       
        public AllAudio()
        {
            InitializeComponent();
            this.Interface = Service.MyServiceProvider.GetService<ApiInterface>();
            IsPlay = false;
            // Each loaded instance adds its own handler to the shared player, so every instance
            // on screen receives MediaEnded; an unloaded one takes its handler off again.
            media.MediaEnded -= Media_MediaEnded;
            media.MediaEnded += Media_MediaEnded;
            // Removing before adding keeps exactly one subscription per instance even if Loaded
            // fires more than once.
            Loaded += (s, e) => { media.MediaEnded -= Media_MediaEnded; media.MediaEnded += Media_MediaEnded; };
            Unloaded += (s, e) => media.MediaEnded -= Media_MediaEnded;
        }

        /// <summary>
        /// Controller of the icon whose voice started last; Media_MediaEnded and the stop branch
        /// act on it.
        /// </summary>
        private static ImageAnimationController controller;
        /// <summary>
        /// Lets a click on another instance find and reset the one that is still marked as playing.
        /// </summary>
        private static AllAudio playingAudio = null;

        private void Voice_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // Any failure, such as a download error or a Tag that is not a GroupAttachModel, ends
            // the click with a tip.
            try
            {
                Image image = sender as Image;
                // IsPlay decides the branch: false starts playback, true stops it.
                if (!IsPlay)
                {
                    //如果上个语音正在播放中，先停止它
                    if (controller != null && playingAudio != null)
                    {
                        // Frame FrameCount - 2 is used as the resting frame, e.g. index 8 of a
                        // 10-frame animation.
                        controller.GotoFrame(controller.FrameCount - 2);
                        controller.Pause();
                        media.Stop();
                        // Without this, the earlier instance would treat its next click as a stop.
                        playingAudio.IsPlay = false;
                    }
                    GroupAttachModel audio = (GroupAttachModel)this.Tag;
                    // Manual behavior makes the explicit Play and Stop calls govern playback
                    // rather than loading and unloading.
                    media.LoadedBehavior = MediaState.Manual;
                    media.UnloadedBehavior = MediaState.Manual;
                    media.Position = TimeSpan.Zero;
                    string VoiceDirectory = Path.Combine(Directory.GetCurrentDirectory(), "LocalVoice");
                    // Only the last path segment of the key names the cached file, e.g. key
                    // "a/b/x.amr" gives LocalVoice/x.amr.
                    string VoiceName = Path.GetFileName(audio.OriginObjectKey);
                    string VoicePath = Path.Combine(VoiceDirectory, VoiceName);
                    if (!File.Exists(VoicePath))
                    {
                        if (!Directory.Exists(VoiceDirectory))
                        {
                            Directory.CreateDirectory(VoiceDirectory);
                        }
                        // Runs only for a cache miss; if it throws, Source is not changed and the
                        // catch shows the tip.
                        var url = Interface.GetFileOssPath(audio.OriginObjectKey);
                        Interface.DownloadAudio(url, VoicePath);
                    }

                    media.Source = new Uri(VoicePath);
                    // Taken from the clicked image so the ended handler and later clicks pause
                    // this icon.
                    controller = ImageBehavior.GetAnimationController(image);
                    controller.Play();
                    media.Play();
                    IsPlay = true;
                    playingAudio = this;

                }
                else
                {
                    // Stops the shared player and rewinds it; the shared controller belongs to
                    // this instance when it was the one started last.
                    media.Stop();
                    media.LoadedBehavior = MediaState.Manual;
                    media.UnloadedBehavior = MediaState.Manual;
                    media.Position = TimeSpan.Zero;
                    controller.GotoFrame(controller.FrameCount - 2);
                    controller.Pause();
                    IsPlay = false;

                }
            }
            catch (Exception)
            {
                new Tip("语音加载失败，请重试").ShowAndAutoClose();
            }
        }

        /// <summary>
        /// Moves the sender's position forward by one millisecond past where it ended.
        /// </summary>
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            ((MediaElement)sender).Position = ((MediaElement)sender).Position.Add(TimeSpan.FromMilliseconds(1));
        }

        /// <summary>
        /// Every subscribed instance runs this, so each clears its own IsPlay while all pause the
        /// same shared controller.
        /// </summary>
        void Media_MediaEnded(object sender, RoutedEventArgs e)
        {
            controller.GotoFrame(controller.FrameCount - 2);
            controller.Pause();
            IsPlay = false;

        }

        private void AnimationLoaded(object sender, RoutedEventArgs e)
        {

            // The icon's own controller: the shared one stays with the voice playing now.
            ImageAnimationController loadedController = ImageBehavior.GetAnimationController(sender as Image);
            loadedController.GotoFrame(loadedController.FrameCount - 2);
        }
    }
}
