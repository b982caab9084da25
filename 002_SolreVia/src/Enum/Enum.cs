using System;

namespace SolreVia.Enum
{
    public enum PencilColorType
    {
        Red,
        Green,
        Blue,
        Black,
        White,
    }
    public enum PencilLineType
    {
        Thin = 1 ,
        Thin2 = 2,
        Medium = 3,
        Thick = 5,
        Thick2 = 6,
    }
    public enum ImgEditModel
    {
        changeBrightNess,
        changeContrast
    }
    public enum BackgroundColorType
    {
        White,
        Black,
        Green,
    }
    public enum CallbackVal
    {       
        /// <summary>
        /// 左键
        /// </summary>
        BOARD_BTN_LEFT, 
        /// <summary>
        /// 右键
        /// </summary>
        BOARD_BTN_RIGHT,
        /// <summary>
        /// 笔上键
        /// </summary>
        PEN_BTN_ABOVE,
        /// <summary>
        /// 笔下键
        /// </summary>
        PEN_BTN_BELOW, 
        /// <summary>
        /// 未插入设备
        /// </summary>
        CON_ERR_NO_DEVICE,
        /// <summary>
        /// 设备无效
        /// </summary>
        CON_ERR_INVALID_DEVICE,
        /// <summary>
        /// 未知
        /// </summary>
        REG_ERR_UNKNOW,
        /// <summary>
        /// 注册成功
        /// </summary>
        REG_SUC
    }
    public enum CursorStatus
    {
        /// <summary>
        /// 手写笔
        /// </summary>
        Pen,    //0
        /// <summary>
        /// 橡皮擦
        /// </summary>
        Eraser,
        /// <summary>
        /// 清屏
        /// </summary>
        ClearScreen,
        /// <summary>
        /// 鼠标
        /// </summary>
        Cursor,
        /// <summary>
        /// 其他
        /// </summary>
        Other,
        /// <summary>
        /// 截图
        /// </summary>
        ScreenShot,
        /// <summary>
        /// 历史面板
        /// </summary>
        History,
        /// <summary>
        /// 白板面板
        /// </summary>
        WhitePanel
    }
    public enum FileExtension
    {
        /// <summary>
        /// 幻灯片
        /// </summary>
        ppt = 0,
        pptx = 0,

        /// <summary>
        /// word
        /// </summary>
        doc = 1,
        docx = 1,

        /// <summary>
        /// excel
        /// </summary>
        xls = 2,
        xlsx = 2,

        // 视频

        mp4 = 3,
        avi = 3,
        rmvb = 3,
        rm = 3,
        mkv = 3,
        wmv = 3,
        asf = 3,
        ts = 3,
        flv = 3,
        f4v = 3,

        /// <summary>
        /// 图片
        /// </summary>
        bmp = 4,
        jpg = 4,
        jpeg = 4,
        png = 4,
        psd = 4,
        tiff = 4,
        cdr = 4,
        dxf = 4,
        ai = 4,
        gif = 4,

        /// <summary>
        /// 音乐
        /// </summary>
        mp3 = 5,
        wav = 5,
        wma = 5,
        mid = 5,
        ogg = 5,

        /// <summary>
        /// pdf
        /// </summary>
        pdf = 6,

        /// <summary>
        /// TXT
        /// </summary>
        txt = 7,

        /// <summary>
        /// 压缩包
        /// </summary>
        rar = 8,
        zip = 8
    }
    public enum FileSortType
    {
        FileName,
        FileSize,
        UpdateTime
    }
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        ppt,
        word,
        excel,
        video,
        img,
        music,
        pdf,
        txt,
        rar,
        other,
    }
    public enum MediaType
    {
        picture,
        video,
        text,
    }
    public enum MoveDirection
    {
        leftToRight,
        rightToLeft,
        topToBotton,
        bottonToTop
    }
    /// <summary>
    /// PPT按钮类型
    /// </summary>
    public enum PPTControlAction
    {
        up,
        down,
        pen,
        cursor,
        pencorlor_red,
        pencorlor_green,
        pencorlor_blue,
        pencorlor_black,
        eraser,
        clearpaint,
        play,
        stop,
    }
    public enum SortStatus
    {
        Asc,
        Desc
    }
    public enum ToolBarShowStatus{
        simple,
        normal,
        shortcut,
    }

    public enum Occupation
    {
        Teacher, 
        Student,
        Parent,
        NoFind,
        OK,
        Old,
        Wrong,
        Extremely,
        Else
    }

    public enum ActionMessage
    {
        HidenToolbar,
        ShowToolbar
    }

    /// <summary>
    /// 录制的类型
    /// </summary>
    public enum RecordType
    {
        ScreenRecord =0,
        CameraRecord =1,
        MixRecord =2
    }
    public enum TaskType
    {
        UploadWaiting, //排队中
        Uploading, //正在上传
        UploadPouse, //取消上传（暂停）
        UploadComplete, //上传完成100%
        DowndLoadWaiting, //排队中
        DowndLoading, //正在下载
        DowndLoadPouse, //暂停下载
        DowndLoadComplete, //已下载100%
        UploadFileNoExist,
        UploadFileUpdate,
        UploadTimeError,
        UploadInitServerError,
        UploadUploadPartError,
        UploadCompleteMultipartError,
        UploadFileSizeError,
        UploadFileExError,
        UploadNetError,
        UploadNoUserError,
        UploadUploadDataError,
        UploadFileOpenError,
        DownloadTimeError,
        DownloadPartError,
        UploadOK, //上传成功，服务端已保存
        UploadNo, //上传未成功
        TaskDelete = 100,  //删除文件任务的task
        Normal = 200      //正常文件非上传中和下载中
    }
    /// <summary>
    /// 云盘文件的资源类型（FileHelper.GetFileType 的值；9 为课件）
    /// </summary>
    public enum resource_type
    {
        视频文件 = 3,
        图像文件 = 4,
        音频文件 = 5,
        文本文件 = 9
    }
    /// <summary>
    /// 云盘任务的状态（与 TaskType 的值相同）
    /// </summary>
    public enum TaskStatus
    {
        Uploading = 1,
        Upload = 3,
        Downloading = 5,
        Download = 7,
        Delete = 100
    }
    /// <summary>
    /// 云盘文件的状态：Download 为不在上传、下载中的可下载文件（TaskType.Normal）
    /// </summary>
    public enum CloudDiskStatus
    {
        Download = 200
    }
}
