// Stand-in for the MediaInfoDotNet library (and its native MediaInfo.dll), which no registry here
// serves: the members the board calls, reading a video's size with WPF's own media player.
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Threading;
using MediaInfoDotNet.Models;

namespace MediaInfoDotNet
{
    public class MediaFile
    {
        /// <summary>
        /// Opens the file and waits (at most 5 seconds, keeping the dispatcher running) until its video is known.
        /// </summary>
        public MediaFile(string path)
        {
            Video = new List<VideoStream>();
            MediaPlayer player = new MediaPlayer();
            DispatcherFrame frame = new DispatcherFrame();
            player.MediaOpened += (sender, e) => frame.Continue = false;
            player.MediaFailed += (sender, e) => frame.Continue = false;
            DispatcherTimer timeout = new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.Normal,
                (sender, e) => frame.Continue = false, Dispatcher.CurrentDispatcher);
            player.Open(new Uri(path));
            Dispatcher.PushFrame(frame);
            timeout.Stop();
            if (player.HasVideo)
            {
                Video.Add(new VideoStream { width = player.NaturalVideoWidth, height = player.NaturalVideoHeight });
            }
            player.Close();
        }

        public List<VideoStream> Video { get; private set; }
    }
}

namespace MediaInfoDotNet.Models
{
    public class VideoStream
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
