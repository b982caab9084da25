/*
 * Video item whose content is expected to be a MediaElement under manual control. A double-click
 * toggles Play. Play starts or pauses the media, starts or stops a one-second timer that reports
 * the position in seconds to the board, and reports the new play state. Reaching the end of the
 * media calls Play(false).
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 板书上的视频（内容为 MediaElement "PART_MediaItem"）：双击播放或暂停，播放时同步进度
    /// </summary>
    public class VideoItem : BoardItem
    {
        private readonly DispatcherTimer positionTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        public VideoItem()
        {
            Id = Guid.NewGuid().ToString();
            positionTimer.Tick += (sender, e) =>
            {
                if (Board != null && Board.M_VideoItemPlayUpdatePosition != null && Media != null)
                {
                    Board.M_VideoItemPlayUpdatePosition(Id, Media.Position.TotalSeconds);
                }
            };
        }

        public string VideoSourcePath { get; set; }

        public bool IsPlaying { get; private set; }

        private MediaElement Media
        {
            get { return Content as MediaElement; }
        }

        protected override int SelectCode
        {
            get { return 2; }
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            if (Media != null)
            {
                // Manual mode makes the media follow the Play and Pause calls below rather than
                // its own loading behaviour.
                Media.LoadedBehavior = MediaState.Manual;
                // The end of the media goes through Play(false), so the timer stops and the board
                // is told that playback ended.
                Media.MediaEnded += (sender, e) => Play(false);
                Media.Pause();
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Play(!IsPlaying);
        }

        public void Play(bool isPlay)
        {
            // Without a MediaElement the call does nothing, and IsPlaying keeps its previous
            // value.
            if (Media == null)
            {
                return;
            }
            IsPlaying = isPlay;
            if (isPlay)
            {
                Media.Play();
                positionTimer.Start();
            }
            else
            {
                Media.Pause();
                positionTimer.Stop();
            }
            if (Board != null && Board.M_VideoItemPlay != null)
            {
                Board.M_VideoItemPlay(Id, isPlay);
            }
        }
    }
}
