/*
 * Counts video drivers through SysMediaDriverCheck on a new thread after a 100 ms pause and
 * reports the count through M_Action_Progress.
 */
using System;
using SolreVia.Common;
using System.Threading;

namespace SolreVia.Server
{
    public class VideoDriverCheckServer
    {
        public Action<int> M_Action_Progress;
        Thread serverThread;
        public void VideoDriverCheck()
        {
            serverThread = new Thread(() =>
            {
                try
                {
                    Thread.Sleep(100);
                    int videoDriversCount = SysMediaDriverCheck.GetVideoDrivers().Count;
                    // Both branches report the count itself: for example 2 drivers give 2 and none
                    // give 0. An exception, including a null callback, means no report at all.
                    if (videoDriversCount > 0)
                    {
                        M_Action_Progress(videoDriversCount);
                    }
                    else
                    {
                        M_Action_Progress(0);
                    }
                }
                catch
                {
                }
            });
            serverThread.Start();
        }   
    }
}
