/*
 * Holds one cloud-drive file entry for list binding. Server fields such as id, the Oss URLs and
 * the MD5 are plain auto-properties that raise no event. The fields a row shows or toggles raise
 * PropertyChanged through the shared OnPropertyChanged helper. Transfer code can therefore update
 * Status, the progress values and the button flags as an upload or download moves on, and the
 * bound row refreshes without the item being re-created. No setter compares old and new values, so
 * every assignment raises the event, even an unchanged one.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace SolreVia.Model
{
    public class CloudDiskFileModel : INotifyPropertyChanged
    {
        public CloudDiskFileModel()
        {
        }
        public string id { set; get; }//接口返回字段
        private bool _IsItemCheck;
        /// <summary>
        /// Selection flag for the row. It notifies, so a bound checkbox and any code that reads the
        /// flag stay in step.
        /// </summary>
        public bool IsItemCheck
        {
            get { return _IsItemCheck; }
            set { _IsItemCheck = value; OnPropertyChanged("IsItemCheck"); }
        }
        private bool _IsItemCheckEnable;
        public bool IsItemCheckEnable
        {
            get { return _IsItemCheckEnable; }
            set { _IsItemCheckEnable = value; OnPropertyChanged("IsItemCheckEnable"); }
        }
        private int _FileType;
        public int FileType
        {
            get { return _FileType; }
            set { _FileType = value; OnPropertyChanged("FileType"); }
        }

        public string FileSuffix { set; get; }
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
        /// <summary>
        /// FileSize is text for display, so any numeric work on the size needs this long value
        /// instead. The two are set independently and nothing here keeps them consistent.
        /// </summary>
        public long FileLeng { get; set; }
        private string _UploadTime;
        public string UploadTime
        {
            get { return _UploadTime; }
            set { _UploadTime = value; OnPropertyChanged("UploadTime"); }
        }
        /// <summary>
        /// Typed counterpart of the UploadTime text. It is set separately and raises no event, so
        /// changing it alone leaves the bound view unchanged.
        /// </summary>
        public System.DateTime UploadTimeOrder { set; get; }

        public string UploadFilePath { set; get; }
        public string FileDownLoadPath { set; get; }
        public string FileOssUrl { set; get; }
        public string ThumbnailImageOssUrl { set; get; }
        public string FileMd5 { set; get; }
        private bool _IsShowThumbnailImage;
        public bool IsShowThumbnailImage
        {
            get { return _IsShowThumbnailImage; }
            set { _IsShowThumbnailImage = value; OnPropertyChanged("IsShowThumbnailImage"); }
        }
        /// <summary>
        /// Assigning this field directly raises no event. Assign through ThumbnailImage so that a
        /// bound image refreshes.
        /// </summary>
        public BitmapImage _ThumbnailImage;
        public BitmapImage ThumbnailImage
        {
            get { return _ThumbnailImage; }
            set { _ThumbnailImage = value; OnPropertyChanged("ThumbnailImage"); }
        }
        public string ThumbnailImagePath { set; get; }
        private int _Status;
        //文件状态 -1、文件已删除 0、文件扫描出错  1、待上传  2、上传中 3、暂停上传 4、上传成功 5、上传失败 6、可下载 ，7下载失败 
        public int Status
        {
            get { return _Status; }
            set { _Status = value; OnPropertyChanged("Status"); }
        }
        private bool _IsProgress;
        public bool IsProgress
        {
            get { return _IsProgress; }
            set { _IsProgress = value; OnPropertyChanged("IsProgress"); }
        }
        private int _DataGridProgressValue;
        /// <summary>
        /// Integer progress for the grid. PencentStr is a separate text property, so callers must
        /// set both for the bar and the label to agree.
        /// </summary>
        public int DataGridProgressValue
        {
            get { return _DataGridProgressValue; }
            set { _DataGridProgressValue = value; OnPropertyChanged("DataGridProgressValue"); }
        }
        private string _PencentStr;
        public string PencentStr
        {
            get { return _PencentStr; }
            set { _PencentStr = value; OnPropertyChanged("PencentStr"); }
        }
        private bool _IsPouseBtnVisible;
        /// <summary>
        /// IsPouseBtnVisible and IsContinueBtnVisible are independent flags. Nothing here makes
        /// them exclusive, so a state change must set both.
        /// </summary>
        public bool IsPouseBtnVisible
        {
            get { return _IsPouseBtnVisible; }
            set { _IsPouseBtnVisible = value; OnPropertyChanged("IsPouseBtnVisible"); }
        }
        private bool _IsContinueBtnVisible;
        public bool IsContinueBtnVisible
        {
            get { return _IsContinueBtnVisible; }
            set { _IsContinueBtnVisible = value; OnPropertyChanged("IsContinueBtnVisible"); }
        }
        private bool _IsCancelProgress;
        public bool IsCancelProgress
        {
            get { return _IsCancelProgress; }
            set { _IsCancelProgress = value; OnPropertyChanged("IsCancelProgress"); }
        }
        private bool _HasLocalFile;
        public bool HasLocalFile
        {
            get { return _HasLocalFile; }
            set { _HasLocalFile = value; OnPropertyChanged("HasLocalFile"); }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name, which must match the property name exactly
        /// for a binding to react. It does nothing when no handler is attached.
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
