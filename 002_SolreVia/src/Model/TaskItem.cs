/*
 * Describes one transfer task for the task list. Identity, timing, multipart upload state (upload
 * id, part count, part size, parts done) and part-wise download state are plain auto-properties
 * that transfer code reads and writes without notifying. The visible name, size, status, speed
 * text, progress and three button flags notify the view through OnPropertyChanged. Progress is not
 * computed from the part counters here: callers set ProgressValue and PencentStr themselves. Every
 * notifying setter raises the event even when the value is unchanged.
 */
using System.ComponentModel;

namespace SolreVia.Model
{
    public class TaskItem : INotifyPropertyChanged
    {
        public string TaskID { get; set; }
        /// <summary>
        /// A plain flag. Setting it raises no event and stops nothing by itself, so the code
        /// running the transfer has to read it.
        /// </summary>
        public bool IsTaskCannel { get; set; }
        public System.DateTime CreateTime { set; get; }
        public string UploadID { set; get; }
        public string FileKey { get; set; }
        public string FileUploadUrl { get; set; }// 上传OSS Url
        public string fileMd5 { set; get; }
        public System.DateTime StartTime { set; get; }
        public string UploadReturnFileID { set; get; }
        private string _UploadFilePath;
        /// <summary>
        /// The setter raises no event, so a binding to this property shows only the value present
        /// when the binding first read it.
        /// </summary>
        public string UploadFilePath
        {
            get { return _UploadFilePath; }
            set { _UploadFilePath = value; }
        }

        private int _FileType;
        public int FileType
        {
            get { return _FileType; }
            set { _FileType = value; OnPropertyChanged("FileType"); }
        }
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; OnPropertyChanged("FileName"); }
        }
        private string _FileSize;
        public string FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; OnPropertyChanged("FileSize"); }
        }
        public long FileSizeLong { set; get; }          // 文件大小，用于传给服务器
        public long PartCount { set; get; }             // 文件总共分片
        /// <summary>
        /// HasUploadPartNum is an int while PartCount is a long, so comparing the two widens the
        /// int.
        /// </summary>
        public int HasUploadPartNum { get; set; }// 已上传的片段
        public long PartSize { get; set; }             // 文件总共分片大小
        public string UploadFilePEJsonFile { set; get; } //旧加载文件路径
        private bool _IsProgress;
        public bool IsProgress
        {
            get { return _IsProgress; }
            set { _IsProgress = value; OnPropertyChanged("IsProgress"); }
        }
        private int _Status;
        //文件状态 -1、文件已删除 0、文件扫描出错  1、待上传  2、上传中 3、暂停上传 4、上传成功 5、上传失败 6、已完成（写完数据库）       7、排队中 8、文件完全写入中   9、写入数据库中
        public int Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
        //文件下载信息
        public string DownloadFileOSSUrl { set; get; }
        public string DownloadFilePath { set; get; }    // 下载文件文件夹
        public string DownloadCheckFile { set; get; }   // 校验文件
        public long DownLoadPartSize { set; get; }     // 下载片段大小
        public int HasDownloadPartNum { get; set; }
        /// <summary>
        /// A long byte position. Like the other download fields it raises no event, so the
        /// displayed progress changes only when ProgressValue is set.
        /// </summary>
        public long DownloadEndPos { get; set; }           // 计算下载的进度
        public string thumbnailImagePath { set; get; }
        public string thumbnailImagePathUrl { set; get; }
        double _Speech;
        /// <summary>
        /// Raises no event. SpeechStr is the property that notifies, so the displayed speed changes
        /// only when SpeechStr is assigned.
        /// </summary>
        public double Speech
        {
            get { return _Speech; }
            set { _Speech = value; }
        }
        private string _SpeechStr;
        public string SpeechStr
        {
            get { return _SpeechStr; }
            set { _SpeechStr = value; OnPropertyChanged("SpeechStr"); }
        }
        private int _ProgressValue;
        /// <summary>
        /// Integer progress for the bar. PencentStr is kept separately, so both must be assigned
        /// for the bar and the label to match.
        /// </summary>
        public int ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; OnPropertyChanged("ProgressValue"); }
        }
        private string _PencentStr;
        public string PencentStr
        {
            get { return _PencentStr; }
            set { _PencentStr = value; OnPropertyChanged("PencentStr"); }
        }
        private bool _IsBtnVisible1;
        /// <summary>
        /// The three button flags are independent. Each notifies on its own, and nothing here keeps
        /// any combination consistent.
        /// </summary>
        public bool IsBtnVisible1
        {
            get { return _IsBtnVisible1; }
            set { _IsBtnVisible1 = value; OnPropertyChanged("IsBtnVisible1"); }
        }
        private bool _IsBtnVisible2;
        public bool IsBtnVisible2
        {
            get { return _IsBtnVisible2; }
            set { _IsBtnVisible2 = value; OnPropertyChanged("IsBtnVisible2"); }
        }
        private bool _IsBtnVisible3;
        public bool IsBtnVisible3
        {
            get { return _IsBtnVisible3; }
            set { _IsBtnVisible3 = value; OnPropertyChanged("IsBtnVisible3"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name, which must match the property name exactly.
        /// It does nothing when no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string strPropertyInfo)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strPropertyInfo));
            }
        }
    }
}
