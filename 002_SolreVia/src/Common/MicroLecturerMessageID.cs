namespace SolreVia.Common
{
    /// <summary>
    /// 发给录课程序 MicroLecturer 的命令（消息 4025 的 wParam；1066 继续、1067 暂停、1068 停止录制）
    /// </summary>
    public enum MicroLecturerMessageID
    {
        ShowCameraCaptureForm = 1069,
        ShowCameraForm = 1070,
        HideCameraForm = 1071,
        CloseApp = 1072,
        NoteViedo = 1073,
        Upload = 1074,
        CheckIsRecord = 1075
    }

    /// <summary>
    /// MicroLecturer 对 CheckIsRecord 的回答
    /// </summary>
    public enum MicroLecturerRecordMessageID
    {
        RecordResult_isRecording = 1,
        RecordResult_stopRecord = 2
    }
}
