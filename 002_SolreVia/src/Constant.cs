using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Input;
using System.Windows.Media;
using Hardcodet.Wpf.TaskbarNotification;
using LibUsbDotNet.DeviceNotify;
using SolreVia.Common;
using SolreVia.Enum;
using SolreVia.Model;
using SolreVia.PPTControlListener;
using SolreVia.Server;

namespace SolreVia
{
    /// <summary>
    /// 全局状态和设置
    /// </summary>
    public static class Constant
    {
        #region 模式和画笔
        public static CursorStatus curStatus = CursorStatus.Cursor;
        public static CursorStatus preStatus = CursorStatus.Cursor;
        public static CursorStatus designPanelCurStatus = CursorStatus.Cursor;
        public static PencilColorType pencilColorType = PencilColorType.Black;
        public static PencilLineType pencilLineType = PencilLineType.Thin;
        public static Color pencilColor = Colors.Black;
        public static double pencilLine = 1;
        public static Color fontColor = Colors.Black;
        public static Cursor penCursor;
        public static Cursor eraserCur;
        public static int inkStatusClickCount;
        public static bool isStylusEnter;
        public static bool isTouchError;
        #endregion

        #region 布局
        /// <summary>
        /// 工具条拖动按钮的位置，-100 为未设置
        /// </summary>
        public static double DragThumbLeft = -100;
        public static double DragThumbTop = -100;
        public static MoveDirection moveDirection;
        public static double realFullScreenWidth;
        public static double realFullScreenHeight;
        public static int imgMaxWidth;
        public static int imgMaxHeight;
        #endregion

        #region 板书
        public static bool IsDesignPanelOpen;
        public static bool IsBoardHasContent;
        public static bool IsShowSameContent;
        public static string designInkPath = string.Empty;
        public static string webcatUserPath = string.Empty;
        public static int DesigenPanelPageNum = 1;
        public static int DesigenPanelTotlePage = 1;
        public static double DesigenPanelGridWith;
        public static double DesigenPanelGridHeight;
        public static double DesigenPanelGridLeft;
        public static double DesigenPanelGridTop;
        /// <summary>
        /// 第二屏幕上同步显示板书的窗口
        /// </summary>
        public static SecondScreenWindow wSecondPreScreen;
        #endregion

        #region PPT
        public static bool pptIsFullScreen;
        public static string pptNumStr = string.Empty;
        /// <summary>
        /// PPT 文件对应的笔迹文件编号
        /// </summary>
        public static Dictionary<string, string> pptFileIds = new Dictionary<string, string>();
        public static string commonIsfFile = string.Empty;
        public static string currentLoadIsfFile = string.Empty;
        #endregion

        #region 录课和摄像头
        public static bool IsRecord;
        public static int cameraCount;
        #endregion

        #region 账号和后台
        public static List<WebCatUser> Login_UserList = new List<WebCatUser>();
        public static List<WebCatUser> userList = new List<WebCatUser>();
        public static List<UserOrgInfo> ListUserOrg = new List<UserOrgInfo>();
        /// <summary>
        /// 后台接口地址（不以 / 结尾），设置在 SolreVia.exe.config
        /// </summary>
        public static string RedirectUrl = ConfigurationManager.AppSettings["RedirectUrl"];
        /// <summary>
        /// 微信扫码登录页，设置在 SolreVia.exe.config
        /// </summary>
        public static string LoginUrl = ConfigurationManager.AppSettings["LoginUrl"];
        /// <summary>
        /// 与录课程序共用的配置文件
        /// </summary>
        public static string iniFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElleTia", "MicroLecturer", "microconfig.ini");
        public static string MacAdress = string.Empty;
        public static string hardwareNum = string.Empty;
        public static string CurrentLogJsonPath = string.Empty;
        public static DateTime appStarttime;
        public static UserLogJson userLogJson = new UserLogJson();
        public static bool isNetLink;
        public static bool IsHardware;
        #endregion

        #region 硬件检测
        public static bool hasDogUsb;
        public static bool hasBordUsb;
        public static bool hasSeltaRa;
        public static bool dllLoadSuccess;
        public static bool isGetSdkMessenage;
        public static string SeltaRaNum = string.Empty;
        public static string sdkVersionStr = string.Empty;
        public static string tabletDriverPath = string.Empty;
        /// <summary>
        /// 读硬件编号时发给串口设备的命令（十六进制），设置在 SolreVia.exe.config
        /// </summary>
        public static string SendKey = ConfigurationManager.AppSettings["SendKey"];
        public static string BaudRate = "9600";
        public static string DataBits = "8";
        public static string StopBits = "One";
        public static string Parity = "None";
        public static string Handshaking = "None";
        #endregion

        #region 云盘
        public static MyDiskServer myDiskServer;
        public static MyCloudDisk winMyCloudDisk;
        public static List<TaskItem> CurrentTaskList = new List<TaskItem>();
        public static List<CloudDiskFileModel> CurrentCloudDiskFileList = new List<CloudDiskFileModel>();
        public static string TaskItemDir = string.Empty;
        public static string UploadPEFilesDir = string.Empty;
        public static string CloudDiskLocalDataDir = string.Empty;
        public static string WJSDiskFolder = string.Empty;
        public static long TotleSpace = 5L * 1024 * 1024 * 1024;
        public static long HasUseTotleSpace;
        public static long CanUploadFileMaxLength = 60L * 1024 * 1024;
        public static long UploadPartSize = 1024 * 1024;
        public static long DowndloadPartSize = 1024 * 1024;
        public static int CanUploadThreadCount = 2;
        public static int CanDowndloadThreadCount = 2;
        public static HashSet<string> ThumbnailIImgExtensions = new HashSet<string> { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };
        public static HashSet<string> ThumbnailVideoExtensions = new HashSet<string> { ".mp4", ".avi", ".wmv", ".mkv", ".flv", ".mov" };
        #endregion

        #region 服务和线程（退出时停止）
        public static TaskbarIcon notifyIcon;
        public static IDeviceNotifier UsbDeviceNotifier = DeviceNotifier.OpenDeviceNotifier();
        public static MicroServerCore msc;
        public static TimerServer timerServer;
        public static CheckLoginServer checkLoginServer;
        public static GetUserSourcesServer getUserSourcesServer;
        public static UserLoginServer weCatServer;
        public static System.Timers.Timer timer;
        public static Thread TabletCheckThread;
        public static Thread NetCheckThread;
        public static Thread UploadLogThread;
        public static Thread GetHardNumber;
        #endregion

        #region 标志
        public static bool isRunByApp;
        public static bool isAutoShudown;
        public static bool IsShowMessage;
        #endregion
    }
}
