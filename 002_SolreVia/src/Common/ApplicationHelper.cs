/*
 * Static helpers for the main program covering processes, time, local network details, ping
 * checks, the system cursor, image thumbnails, a frame grab from a video and file-name cleanup.
 * The methods are independent of one another. IsBeijingTime is the only one that contacts a
 * server, at Constant.RedirectUrl.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SolreVia.Common
{
    public class ApplicationHelper
    {
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        /// <summary>
        /// The SystemParametersInfo action that reloads the system cursors.
        /// </summary>
        private const uint SPI_SETCURSORS = 0x0057;

        /// <summary>
        /// 进程是否在运行
        /// </summary>
        public static bool FindProc(string processName)
        {
            // GetProcessesByName takes the name without the .exe extension; true means at least
            // one match.
            return Process.GetProcessesByName(processName).Length > 0;
        }

        /// <summary>
        /// 启动程序，工作目录为程序所在目录
        /// </summary>
        public static void StartApp(string appPath, string arguments)
        {
            // The working directory is the program's own folder, so relative paths that the
            // program opens resolve there.
            Process.Start(new ProcessStartInfo(appPath, arguments) { WorkingDirectory = Path.GetDirectoryName(appPath) });
        }

        /// <summary>
        /// 关闭同名的所有进程
        /// </summary>
        public static void closeApp(string processName)
        {
            // Every process with that name is killed, including this one if the name matches.
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                process.Kill();
            }
        }

        /// <summary>
        /// 当前程序所在目录
        /// </summary>
        public static string GetCurrentAppPath()
        {
            // The folder of the running executable, taken from its main module.
            return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
        }

        /// <summary>
        /// 北京时间（UTC+8）
        /// </summary>
        public static DateTime GetBeijingTime()
        {
            // A fixed +8 h offset with no daylight saving. The result keeps DateTimeKind.Utc, so
            // ToLocalTime on it would shift it again.
            return DateTime.UtcNow.AddHours(8);
        }

        /// <summary>
        /// 本机时钟与服务器时间相差不超过 15 分钟（对象存储签名的有效范围）；取不到服务器时间时不作判断
        /// </summary>
        public static bool IsBeijingTime()
        {
            try
            {
                // A HEAD request only fetches headers. The 5 s timeout bounds the wait.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Constant.RedirectUrl);
                request.Method = "HEAD";
                request.Timeout = 5000;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The Date header is converted to UTC and compared in both directions. For
                    // example, a clock 14 minutes behind passes and one 16 minutes behind fails. A
                    // missing header makes Parse throw, which ends in the catch.
                    DateTime serverTime = DateTime.Parse(response.Headers["Date"]).ToUniversalTime();
                    return Math.Abs((serverTime - DateTime.UtcNow).TotalMinutes) <= 15;
                }
            }
            catch (Exception)
            {
                return true;
            }
        }

        /// <summary>
        /// 两个时间的间隔，如“0天1小时2分钟3秒”
        /// </summary>
        public static string ExecDateDiff(DateTime dateEnd, DateTime dateBegin)
        {
            // Days, hours, minutes and seconds are the span's components, not totals. For example,
            // 26 h 5 s gives "1天2小时0分钟5秒", and a negative span gives negative parts.
            TimeSpan span = dateEnd - dateBegin;
            return string.Format("{0}天{1}小时{2}分钟{3}秒", span.Days, span.Hours, span.Minutes, span.Seconds);
        }

        /// <summary>
        /// 本机的 IPv4 地址
        /// </summary>
        public static string GetIPAddress()
        {
            // The first IPv4 address in DNS order is used, or an empty string when there is none.
            IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return address == null ? string.Empty : address.ToString();
        }

        /// <summary>
        /// 第一块在用网卡的 MAC 地址，没有时为空
        /// </summary>
        public static string GetMac()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            // Each address byte is written as two uppercase hex digits and joined with hyphens.
            // The first up, non-loopback interface in enumeration order is used.
            return nic == null ? string.Empty : string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// 操作系统版本，如“Microsoft Windows NT 10.0.19045.0 64位”
        /// </summary>
        public static string GetOSVersionStr()
        {
            return Environment.OSVersion.VersionString + (Environment.Is64BitOperatingSystem ? " 64位" : " 32位");
        }

        /// <summary>
        /// 依次 ping 各主机，有一个通即为联网；avgTime 为通的主机的平均耗时（毫秒）
        /// </summary>
        public static bool MyPing(string[] hosts, out int avgTime)
        {
            long total = 0;
            int success = 0;
            using (Ping ping = new Ping())
            {
                foreach (string host in hosts)
                {
                    try
                    {
                        // Hosts are pinged one after another with 2000 ms each, so the worst case
                        // is 2 s per host. An exception, such as an unresolvable host, counts as a
                        // failed host.
                        PingReply reply = ping.Send(host, 2000);
                        if (reply.Status == IPStatus.Success)
                        {
                            total += reply.RoundtripTime;
                            success++;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Integer division: replies of 10 and 25 ms give 35 / 2 = 17. An empty host list gives
            // 0 and false.
            avgTime = success == 0 ? 0 : (int)(total / success);
            return success > 0;
        }

        /// <summary>
        /// 恢复系统默认鼠标指针
        /// </summary>
        public static void SetDefaultCursor()
        {
            // fWinIni 0 neither stores the change in the user profile nor broadcasts it.
            SystemParametersInfo(SPI_SETCURSORS, 0, IntPtr.Zero, 0);
        }

        /// <summary>
        /// 生成缩略图；mode 为 "Cut" 时按缩略图的宽高比从中间裁剪后缩放
        /// </summary>
        public static void MakeThumbnail(string originalImagePath, string thumbnailPath, int width, int height, string mode)
        {
            using (Image original = Image.FromFile(originalImagePath))
            using (Bitmap thumbnail = new Bitmap(width, height))
            using (Graphics g = Graphics.FromImage(thumbnail))
            {
                Rectangle source = new Rectangle(0, 0, original.Width, original.Height);
                if (mode == "Cut")
                {
                    // When the source is wider than the target it keeps the full height and a
                    // centered width. For example, 1600x900 into 100x100 gives width 900*100/100 =
                    // 900 and X = (1600-900)/2 = 350. Otherwise it keeps the full width and a
                    // centered height.
                    if ((double)original.Width / original.Height > (double)width / height)
                    {
                        source.Width = original.Height * width / height;
                        source.X = (original.Width - source.Width) / 2;
                    }
                    else
                    {
                        source.Height = original.Width * height / width;
                        source.Y = (original.Height - source.Height) / 2;
                    }
                }
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.Clear(System.Drawing.Color.Transparent);
                g.DrawImage(original, new Rectangle(0, 0, width, height), source, GraphicsUnit.Pixel);
                // The thumbnail is always saved as JPEG, whatever extension thumbnailPath has.
                thumbnail.Save(thumbnailPath, ImageFormat.Jpeg);
            }
        }

        /// <summary>
        /// 截取视频第一秒的画面，保存为 jpg
        /// </summary>
        public static void GetVideoPic(string videoPath, string imagePath)
        {
            // 播放器的打开由当前线程的调度器完成：等待时让调度器运行（最多 5 秒）
            MediaPlayer player = new MediaPlayer { ScrubbingEnabled = true, IsMuted = true };
            DispatcherFrame frame = new DispatcherFrame();
            player.MediaOpened += (sender, e) => frame.Continue = false;
            player.MediaFailed += (sender, e) => frame.Continue = false;
            // The timer ends the wait after 5 s whether or not the media opened or failed.
            DispatcherTimer timeout = new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.Normal,
                (sender, e) => frame.Continue = false, Dispatcher.CurrentDispatcher);
            player.Open(new Uri(videoPath));
            // PushFrame runs a nested dispatcher loop on this thread until one of the three
            // handlers sets Continue to false.
            Dispatcher.PushFrame(frame);
            // The timer is stopped so it cannot fire during a later dispatcher loop.
            timeout.Stop();
            player.Pause();
            // Playback is paused and then moved to the 1 s mark.
            player.Position = TimeSpan.FromSeconds(1);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                context.DrawVideo(player, new Rect(0, 0, player.NaturalVideoWidth, player.NaturalVideoHeight));
            }
            // At 96 dpi the bitmap's pixel size equals the video's natural size.
            RenderTargetBitmap bitmap = new RenderTargetBitmap(player.NaturalVideoWidth, player.NaturalVideoHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            // The player is closed only after the frame has been rendered into the bitmap.
            player.Close();
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(imagePath))
            {
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// 去掉不能用在文件名里的字符
        /// </summary>
        public static string FilterChar(string text)
        {
            // Characters from Path.GetInvalidFileNameChars are removed. On Windows, for example,
            // "a/b:c" becomes "abc".
            return new string(text.Where(c => !Path.GetInvalidFileNameChars().Contains(c)).ToArray());
        }
    }
}
