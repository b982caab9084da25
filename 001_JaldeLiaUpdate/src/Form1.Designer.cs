namespace JaldeLia.Update
{
    partial class Form1
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.metroStyleExtender1 = new MetroFramework.Components.MetroStyleExtender(this.components);
            this.tctMain = new MetroFramework.Controls.MetroTabControl();
            this.tpUpdateTrue = new MetroFramework.Controls.MetroTabPage();
            this.btnUpdate = new MetroFramework.Controls.MetroButton();
            this.btnClose = new MetroFramework.Controls.MetroButton();
            this.txtNewVersion = new MetroFramework.Controls.MetroLabel();
            this.txtCurVersion = new MetroFramework.Controls.MetroLabel();
            this.txtUpdateContent = new MetroFramework.Controls.MetroLabel();
            this.metroLabel5 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel3 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel2 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel1 = new MetroFramework.Controls.MetroLabel();
            this.tpShowVersionIsNew = new MetroFramework.Controls.MetroTabPage();
            this.btnCancelShowVersionIsNew = new MetroFramework.Controls.MetroButton();
            this.txtShowVersionHint = new MetroFramework.Controls.MetroLabel();
            this.tpGetVersion = new MetroFramework.Controls.MetroTabPage();
            this.btnCancelGetVersion = new MetroFramework.Controls.MetroButton();
            this.progressBar1 = new MetroFramework.Controls.MetroProgressBar();
            this.metroLabel13 = new MetroFramework.Controls.MetroLabel();
            this.tpUpdateFalse = new MetroFramework.Controls.MetroTabPage();
            this.txtNewVersion1 = new MetroFramework.Controls.MetroLabel();
            this.txtCurVersion1 = new MetroFramework.Controls.MetroLabel();
            this.txtUpdateContent1 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel9 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel10 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel11 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel12 = new MetroFramework.Controls.MetroLabel();
            this.chkRemind = new MetroFramework.Controls.MetroCheckBox();
            this.btnUpdate1 = new MetroFramework.Controls.MetroButton();
            this.btnCancel = new MetroFramework.Controls.MetroButton();
            this.tpDownloadFile = new MetroFramework.Controls.MetroTabPage();
            this.btnCancelDownload = new MetroFramework.Controls.MetroButton();
            this.proDownload = new MetroFramework.Controls.MetroProgressBar();
            this.txtDownloadProcess = new MetroFramework.Controls.MetroLabel();
            this.tpDesZipFile = new MetroFramework.Controls.MetroTabPage();
            this.metroLabel17 = new MetroFramework.Controls.MetroLabel();
            this.metroLabel16 = new MetroFramework.Controls.MetroLabel();
            this.txtUpdateHint = new MetroFramework.Controls.MetroLabel();
            this.proUpdate = new MetroFramework.Controls.MetroProgressBar();
            this.metroStyleManager1 = new MetroFramework.Components.MetroStyleManager(this.components);
            this.tctMain.SuspendLayout();
            this.tpShowVersionIsNew.SuspendLayout();
            this.tpGetVersion.SuspendLayout();
            this.tpUpdateTrue.SuspendLayout();
            this.tpUpdateFalse.SuspendLayout();
            this.tpDownloadFile.SuspendLayout();
            this.tpDesZipFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.metroStyleManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // metroStyleExtender1
            // 
            this.metroStyleExtender1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // tctMain
            // 
            this.tctMain.Controls.Add(this.tpUpdateTrue);
            this.tctMain.Controls.Add(this.tpShowVersionIsNew);
            this.tctMain.Controls.Add(this.tpGetVersion);
            this.tctMain.Controls.Add(this.tpUpdateFalse);
            this.tctMain.Controls.Add(this.tpDownloadFile);
            this.tctMain.Controls.Add(this.tpDesZipFile);
            this.tctMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.tctMain.Location = new System.Drawing.Point(20, 60);
            this.tctMain.Name = "tctMain";
            this.tctMain.SelectedIndex = 3;
            this.tctMain.Size = new System.Drawing.Size(417, 255);
            this.tctMain.TabIndex = 0;
            this.tctMain.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tctMain.UseSelectable = true;
            this.tctMain.SelectedIndexChanged += new System.EventHandler(this.tctMain_SelectedIndexChanged);
            // 
            // tpUpdateTrue
            // 
            this.tpUpdateTrue.Controls.Add(this.btnUpdate);
            this.tpUpdateTrue.Controls.Add(this.btnClose);
            this.tpUpdateTrue.Controls.Add(this.txtNewVersion);
            this.tpUpdateTrue.Controls.Add(this.txtCurVersion);
            this.tpUpdateTrue.Controls.Add(this.txtUpdateContent);
            this.tpUpdateTrue.Controls.Add(this.metroLabel5);
            this.tpUpdateTrue.Controls.Add(this.metroLabel3);
            this.tpUpdateTrue.Controls.Add(this.metroLabel2);
            this.tpUpdateTrue.Controls.Add(this.metroLabel1);
            this.tpUpdateTrue.HorizontalScrollbarBarColor = true;
            this.tpUpdateTrue.HorizontalScrollbarHighlightOnWheel = false;
            this.tpUpdateTrue.HorizontalScrollbarSize = 10;
            this.tpUpdateTrue.Location = new System.Drawing.Point(4, 38);
            this.tpUpdateTrue.Name = "tpUpdateTrue";
            this.tpUpdateTrue.Size = new System.Drawing.Size(409, 213);
            this.tpUpdateTrue.TabIndex = 2;
            this.tpUpdateTrue.Text = "强制更新";
            this.tpUpdateTrue.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpUpdateTrue.VerticalScrollbarBarColor = true;
            this.tpUpdateTrue.VerticalScrollbarHighlightOnWheel = false;
            this.tpUpdateTrue.VerticalScrollbarSize = 10;
            // 
            // btnUpdate
            // 
            this.btnUpdate.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnUpdate.Highlight = true;
            this.btnUpdate.Location = new System.Drawing.Point(239, 187);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(76, 26);
            this.btnUpdate.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnUpdate.TabIndex = 9;
            this.btnUpdate.Text = "立即更新";
            this.btnUpdate.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnUpdate.UseSelectable = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnClose
            // 
            this.btnClose.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnClose.Highlight = true;
            this.btnClose.Location = new System.Drawing.Point(332, 187);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(76, 26);
            this.btnClose.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "关闭程序";
            this.btnClose.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnClose.UseSelectable = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // txtNewVersion
            // 
            this.txtNewVersion.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtNewVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNewVersion.Location = new System.Drawing.Point(88, 74);
            this.txtNewVersion.Name = "txtNewVersion";
            this.txtNewVersion.Size = new System.Drawing.Size(182, 20);
            this.txtNewVersion.TabIndex = 3;
            this.txtNewVersion.Text = "v0.0.2";
            this.txtNewVersion.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtCurVersion
            // 
            this.txtCurVersion.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtCurVersion.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtCurVersion.Location = new System.Drawing.Point(88, 51);
            this.txtCurVersion.Name = "txtCurVersion";
            this.txtCurVersion.Size = new System.Drawing.Size(182, 20);
            this.txtCurVersion.TabIndex = 3;
            this.txtCurVersion.Text = "v0.0.1";
            this.txtCurVersion.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtUpdateContent
            // 
            this.txtUpdateContent.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtUpdateContent.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtUpdateContent.Location = new System.Drawing.Point(88, 99);
            this.txtUpdateContent.Name = "txtUpdateContent";
            this.txtUpdateContent.Size = new System.Drawing.Size(318, 85);
            this.txtUpdateContent.TabIndex = 3;
            this.txtUpdateContent.Text = "更新内容显示区";
            this.txtUpdateContent.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel5
            // 
            this.metroLabel5.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel5.Location = new System.Drawing.Point(-3, 99);
            this.metroLabel5.Name = "metroLabel5";
            this.metroLabel5.Size = new System.Drawing.Size(69, 20);
            this.metroLabel5.TabIndex = 3;
            this.metroLabel5.Text = "更新内容：";
            this.metroLabel5.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel3
            // 
            this.metroLabel3.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel3.Location = new System.Drawing.Point(-2, 74);
            this.metroLabel3.Name = "metroLabel3";
            this.metroLabel3.Size = new System.Drawing.Size(69, 20);
            this.metroLabel3.TabIndex = 3;
            this.metroLabel3.Text = "最新版本：";
            this.metroLabel3.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel2
            // 
            this.metroLabel2.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel2.Location = new System.Drawing.Point(-2, 51);
            this.metroLabel2.Name = "metroLabel2";
            this.metroLabel2.Size = new System.Drawing.Size(69, 20);
            this.metroLabel2.TabIndex = 3;
            this.metroLabel2.Text = "当前版本：";
            this.metroLabel2.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel1
            // 
            this.metroLabel1.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel1.Location = new System.Drawing.Point(-2, 10);
            this.metroLabel1.Name = "metroLabel1";
            this.metroLabel1.Size = new System.Drawing.Size(408, 41);
            this.metroLabel1.TabIndex = 3;
            this.metroLabel1.Text = "为了让您更好的使用微讲师微课制作工具，我们优化软件到最新版本，是否\r\n立即更新？";
            this.metroLabel1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // tpShowVersionIsNew
            // 
            this.tpShowVersionIsNew.Controls.Add(this.btnCancelShowVersionIsNew);
            this.tpShowVersionIsNew.Controls.Add(this.txtShowVersionHint);
            this.tpShowVersionIsNew.HorizontalScrollbarBarColor = true;
            this.tpShowVersionIsNew.HorizontalScrollbarHighlightOnWheel = false;
            this.tpShowVersionIsNew.HorizontalScrollbarSize = 10;
            this.tpShowVersionIsNew.Location = new System.Drawing.Point(4, 38);
            this.tpShowVersionIsNew.Name = "tpShowVersionIsNew";
            this.tpShowVersionIsNew.Size = new System.Drawing.Size(409, 213);
            this.tpShowVersionIsNew.TabIndex = 1;
            this.tpShowVersionIsNew.Text = "最新版";
            this.tpShowVersionIsNew.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpShowVersionIsNew.VerticalScrollbarBarColor = true;
            this.tpShowVersionIsNew.VerticalScrollbarHighlightOnWheel = false;
            this.tpShowVersionIsNew.VerticalScrollbarSize = 10;
            // 
            // btnCancelShowVersionIsNew
            // 
            this.btnCancelShowVersionIsNew.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnCancelShowVersionIsNew.Highlight = true;
            this.btnCancelShowVersionIsNew.Location = new System.Drawing.Point(332, 187);
            this.btnCancelShowVersionIsNew.Name = "btnCancelShowVersionIsNew";
            this.btnCancelShowVersionIsNew.Size = new System.Drawing.Size(76, 26);
            this.btnCancelShowVersionIsNew.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnCancelShowVersionIsNew.TabIndex = 7;
            this.btnCancelShowVersionIsNew.Text = "确 定";
            this.btnCancelShowVersionIsNew.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnCancelShowVersionIsNew.UseSelectable = true;
            this.btnCancelShowVersionIsNew.Click += new System.EventHandler(this.btnCancelShowVersionIsNew_Click);
            // 
            // txtShowVersionHint
            // 
            this.txtShowVersionHint.AutoSize = true;
            this.txtShowVersionHint.FontSize = MetroFramework.MetroLabelSize.Tall;
            this.txtShowVersionHint.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtShowVersionHint.Location = new System.Drawing.Point(81, 67);
            this.txtShowVersionHint.Name = "txtShowVersionHint";
            this.txtShowVersionHint.Size = new System.Drawing.Size(192, 25);
            this.txtShowVersionHint.TabIndex = 2;
            this.txtShowVersionHint.Text = "您已经是最新版本了。";
            this.txtShowVersionHint.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // tpGetVersion
            // 
            this.tpGetVersion.Controls.Add(this.btnCancelGetVersion);
            this.tpGetVersion.Controls.Add(this.progressBar1);
            this.tpGetVersion.Controls.Add(this.metroLabel13);
            this.tpGetVersion.HorizontalScrollbarBarColor = true;
            this.tpGetVersion.HorizontalScrollbarHighlightOnWheel = false;
            this.tpGetVersion.HorizontalScrollbarSize = 10;
            this.tpGetVersion.Location = new System.Drawing.Point(4, 38);
            this.tpGetVersion.Name = "tpGetVersion";
            this.tpGetVersion.Size = new System.Drawing.Size(409, 213);
            this.tpGetVersion.TabIndex = 0;
            this.tpGetVersion.Text = "正在检测版本";
            this.tpGetVersion.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpGetVersion.VerticalScrollbarBarColor = true;
            this.tpGetVersion.VerticalScrollbarHighlightOnWheel = false;
            this.tpGetVersion.VerticalScrollbarSize = 10;
            // 
            // btnCancelGetVersion
            // 
            this.btnCancelGetVersion.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnCancelGetVersion.Highlight = true;
            this.btnCancelGetVersion.Location = new System.Drawing.Point(332, 187);
            this.btnCancelGetVersion.Name = "btnCancelGetVersion";
            this.btnCancelGetVersion.Size = new System.Drawing.Size(76, 26);
            this.btnCancelGetVersion.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnCancelGetVersion.TabIndex = 8;
            this.btnCancelGetVersion.Text = "取 消";
            this.btnCancelGetVersion.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnCancelGetVersion.UseSelectable = true;
            this.btnCancelGetVersion.Click += new System.EventHandler(this.btnCancelGetVersion_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(24, 98);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(372, 23);
            this.progressBar1.TabIndex = 4;
            this.progressBar1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel13
            // 
            this.metroLabel13.AutoSize = true;
            this.metroLabel13.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel13.Location = new System.Drawing.Point(142, 65);
            this.metroLabel13.Name = "metroLabel13";
            this.metroLabel13.Size = new System.Drawing.Size(102, 19);
            this.metroLabel13.TabIndex = 3;
            this.metroLabel13.Text = "正在检测版本...";
            this.metroLabel13.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // tpUpdateFalse
            // 
            this.tpUpdateFalse.Controls.Add(this.txtNewVersion1);
            this.tpUpdateFalse.Controls.Add(this.txtCurVersion1);
            this.tpUpdateFalse.Controls.Add(this.txtUpdateContent1);
            this.tpUpdateFalse.Controls.Add(this.metroLabel9);
            this.tpUpdateFalse.Controls.Add(this.metroLabel10);
            this.tpUpdateFalse.Controls.Add(this.metroLabel11);
            this.tpUpdateFalse.Controls.Add(this.metroLabel12);
            this.tpUpdateFalse.Controls.Add(this.chkRemind);
            this.tpUpdateFalse.Controls.Add(this.btnUpdate1);
            this.tpUpdateFalse.Controls.Add(this.btnCancel);
            this.tpUpdateFalse.HorizontalScrollbarBarColor = true;
            this.tpUpdateFalse.HorizontalScrollbarHighlightOnWheel = false;
            this.tpUpdateFalse.HorizontalScrollbarSize = 10;
            this.tpUpdateFalse.Location = new System.Drawing.Point(4, 38);
            this.tpUpdateFalse.Name = "tpUpdateFalse";
            this.tpUpdateFalse.Size = new System.Drawing.Size(409, 213);
            this.tpUpdateFalse.TabIndex = 3;
            this.tpUpdateFalse.Text = "非强制更新";
            this.tpUpdateFalse.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpUpdateFalse.VerticalScrollbarBarColor = true;
            this.tpUpdateFalse.VerticalScrollbarHighlightOnWheel = false;
            this.tpUpdateFalse.VerticalScrollbarSize = 10;
            // 
            // txtNewVersion1
            // 
            this.txtNewVersion1.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtNewVersion1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtNewVersion1.Location = new System.Drawing.Point(88, 74);
            this.txtNewVersion1.Name = "txtNewVersion1";
            this.txtNewVersion1.Size = new System.Drawing.Size(175, 20);
            this.txtNewVersion1.TabIndex = 4;
            this.txtNewVersion1.Text = "v0.0.2";
            this.txtNewVersion1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtCurVersion1
            // 
            this.txtCurVersion1.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtCurVersion1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtCurVersion1.Location = new System.Drawing.Point(88, 51);
            this.txtCurVersion1.Name = "txtCurVersion1";
            this.txtCurVersion1.Size = new System.Drawing.Size(175, 20);
            this.txtCurVersion1.TabIndex = 5;
            this.txtCurVersion1.Text = "v0.0.1";
            this.txtCurVersion1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtUpdateContent1
            // 
            this.txtUpdateContent1.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtUpdateContent1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtUpdateContent1.Location = new System.Drawing.Point(88, 99);
            this.txtUpdateContent1.Name = "txtUpdateContent1";
            this.txtUpdateContent1.Size = new System.Drawing.Size(344, 85);
            this.txtUpdateContent1.TabIndex = 6;
            this.txtUpdateContent1.Text = "更新内容显示区";
            this.txtUpdateContent1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel9
            // 
            this.metroLabel9.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel9.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel9.Location = new System.Drawing.Point(-3, 99);
            this.metroLabel9.Name = "metroLabel9";
            this.metroLabel9.Size = new System.Drawing.Size(69, 20);
            this.metroLabel9.TabIndex = 7;
            this.metroLabel9.Text = "更新内容：";
            this.metroLabel9.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel10
            // 
            this.metroLabel10.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel10.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel10.Location = new System.Drawing.Point(-2, 74);
            this.metroLabel10.Name = "metroLabel10";
            this.metroLabel10.Size = new System.Drawing.Size(69, 20);
            this.metroLabel10.TabIndex = 8;
            this.metroLabel10.Text = "最新版本：";
            this.metroLabel10.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel11
            // 
            this.metroLabel11.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel11.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel11.Location = new System.Drawing.Point(-2, 51);
            this.metroLabel11.Name = "metroLabel11";
            this.metroLabel11.Size = new System.Drawing.Size(69, 20);
            this.metroLabel11.TabIndex = 9;
            this.metroLabel11.Text = "当前版本：";
            this.metroLabel11.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel12
            // 
            this.metroLabel12.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel12.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel12.Location = new System.Drawing.Point(-2, 10);
            this.metroLabel12.Name = "metroLabel12";
            this.metroLabel12.Size = new System.Drawing.Size(434, 41);
            this.metroLabel12.TabIndex = 10;
            this.metroLabel12.Text = "为了让您更好的使用微讲师微课制作工具，我们优化软件到最新版本，是否\r\n立即更新？";
            this.metroLabel12.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // chkRemind
            // 
            this.chkRemind.AutoSize = true;
            this.chkRemind.Location = new System.Drawing.Point(4, 199);
            this.chkRemind.Name = "chkRemind";
            this.chkRemind.Size = new System.Drawing.Size(119, 15);
            this.chkRemind.TabIndex = 13;
            this.chkRemind.Text = "不在提醒本次更新";
            this.chkRemind.Theme = MetroFramework.MetroThemeStyle.Light;
            this.chkRemind.UseSelectable = true;
            // 
            // btnUpdate1
            // 
            this.btnUpdate1.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnUpdate1.Highlight = true;
            this.btnUpdate1.Location = new System.Drawing.Point(239, 187);
            this.btnUpdate1.Name = "btnUpdate1";
            this.btnUpdate1.Size = new System.Drawing.Size(76, 26);
            this.btnUpdate1.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnUpdate1.TabIndex = 12;
            this.btnUpdate1.Text = "立即更新";
            this.btnUpdate1.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnUpdate1.UseSelectable = true;
            this.btnUpdate1.Click += new System.EventHandler(this.btnUpdate1_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnCancel.Highlight = true;
            this.btnCancel.Location = new System.Drawing.Point(332, 187);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(76, 26);
            this.btnCancel.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "取 消";
            this.btnCancel.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnCancel.UseSelectable = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tpDownloadFile
            // 
            this.tpDownloadFile.Controls.Add(this.btnCancelDownload);
            this.tpDownloadFile.Controls.Add(this.proDownload);
            this.tpDownloadFile.Controls.Add(this.txtDownloadProcess);
            this.tpDownloadFile.HorizontalScrollbarBarColor = true;
            this.tpDownloadFile.HorizontalScrollbarHighlightOnWheel = false;
            this.tpDownloadFile.HorizontalScrollbarSize = 10;
            this.tpDownloadFile.Location = new System.Drawing.Point(4, 38);
            this.tpDownloadFile.Name = "tpDownloadFile";
            this.tpDownloadFile.Size = new System.Drawing.Size(409, 213);
            this.tpDownloadFile.TabIndex = 4;
            this.tpDownloadFile.Text = "下载";
            this.tpDownloadFile.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpDownloadFile.VerticalScrollbarBarColor = true;
            this.tpDownloadFile.VerticalScrollbarHighlightOnWheel = false;
            this.tpDownloadFile.VerticalScrollbarSize = 10;
            // 
            // btnCancelDownload
            // 
            this.btnCancelDownload.FontWeight = MetroFramework.MetroButtonWeight.Light;
            this.btnCancelDownload.Highlight = true;
            this.btnCancelDownload.Location = new System.Drawing.Point(332, 187);
            this.btnCancelDownload.Name = "btnCancelDownload";
            this.btnCancelDownload.Size = new System.Drawing.Size(76, 26);
            this.btnCancelDownload.Style = MetroFramework.MetroColorStyle.Blue;
            this.btnCancelDownload.TabIndex = 11;
            this.btnCancelDownload.Text = "取消下载";
            this.btnCancelDownload.Theme = MetroFramework.MetroThemeStyle.Light;
            this.btnCancelDownload.UseSelectable = true;
            this.btnCancelDownload.Click += new System.EventHandler(this.btnCancelDownload_Click);
            // 
            // proDownload
            // 
            this.proDownload.Location = new System.Drawing.Point(24, 98);
            this.proDownload.Name = "proDownload";
            this.proDownload.Size = new System.Drawing.Size(372, 23);
            this.proDownload.TabIndex = 10;
            this.proDownload.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtDownloadProcess
            // 
            this.txtDownloadProcess.AutoSize = true;
            this.txtDownloadProcess.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtDownloadProcess.Location = new System.Drawing.Point(22, 65);
            this.txtDownloadProcess.Name = "txtDownloadProcess";
            this.txtDownloadProcess.Size = new System.Drawing.Size(69, 19);
            this.txtDownloadProcess.TabIndex = 9;
            this.txtDownloadProcess.Text = "总进度0%";
            this.txtDownloadProcess.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // tpDesZipFile
            // 
            this.tpDesZipFile.Controls.Add(this.metroLabel17);
            this.tpDesZipFile.Controls.Add(this.metroLabel16);
            this.tpDesZipFile.Controls.Add(this.txtUpdateHint);
            this.tpDesZipFile.Controls.Add(this.proUpdate);
            this.tpDesZipFile.HorizontalScrollbarBarColor = true;
            this.tpDesZipFile.HorizontalScrollbarHighlightOnWheel = false;
            this.tpDesZipFile.HorizontalScrollbarSize = 10;
            this.tpDesZipFile.Location = new System.Drawing.Point(4, 38);
            this.tpDesZipFile.Name = "tpDesZipFile";
            this.tpDesZipFile.Size = new System.Drawing.Size(409, 213);
            this.tpDesZipFile.TabIndex = 5;
            this.tpDesZipFile.Text = "解压";
            this.tpDesZipFile.Theme = MetroFramework.MetroThemeStyle.Light;
            this.tpDesZipFile.VerticalScrollbarBarColor = true;
            this.tpDesZipFile.VerticalScrollbarHighlightOnWheel = false;
            this.tpDesZipFile.VerticalScrollbarSize = 10;
            // 
            // metroLabel17
            // 
            this.metroLabel17.AutoSize = true;
            this.metroLabel17.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel17.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel17.Location = new System.Drawing.Point(24, 21);
            this.metroLabel17.Name = "metroLabel17";
            this.metroLabel17.Size = new System.Drawing.Size(127, 15);
            this.metroLabel17.TabIndex = 12;
            this.metroLabel17.Text = "正在更新中，请稍等....";
            this.metroLabel17.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroLabel16
            // 
            this.metroLabel16.AutoSize = true;
            this.metroLabel16.FontSize = MetroFramework.MetroLabelSize.Small;
            this.metroLabel16.ForeColor = System.Drawing.SystemColors.ControlText;
            this.metroLabel16.Location = new System.Drawing.Point(24, 46);
            this.metroLabel16.Name = "metroLabel16";
            this.metroLabel16.Size = new System.Drawing.Size(259, 15);
            this.metroLabel16.TabIndex = 12;
            this.metroLabel16.Text = "更新过程中不能中途退出，否则可能损坏文件。";
            this.metroLabel16.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // txtUpdateHint
            // 
            this.txtUpdateHint.AutoSize = true;
            this.txtUpdateHint.FontSize = MetroFramework.MetroLabelSize.Small;
            this.txtUpdateHint.ForeColor = System.Drawing.SystemColors.ControlText;
            this.txtUpdateHint.Location = new System.Drawing.Point(24, 70);
            this.txtUpdateHint.Name = "txtUpdateHint";
            this.txtUpdateHint.Size = new System.Drawing.Size(55, 15);
            this.txtUpdateHint.TabIndex = 12;
            this.txtUpdateHint.Text = "更新说明";
            this.txtUpdateHint.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // proUpdate
            // 
            this.proUpdate.Location = new System.Drawing.Point(24, 98);
            this.proUpdate.Name = "proUpdate";
            this.proUpdate.Size = new System.Drawing.Size(372, 23);
            this.proUpdate.TabIndex = 11;
            this.proUpdate.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // metroStyleManager1
            // 
            this.metroStyleManager1.Owner = this;
            this.metroStyleManager1.Style = MetroFramework.MetroColorStyle.Green;
            this.metroStyleManager1.Theme = MetroFramework.MetroThemeStyle.Light;
            // 
            // Form1
            // 
            this.ApplyImageInvert = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::JaldeLia.Update.Properties.Resources.recstartmask;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(457, 297);
            this.Controls.Add(this.tctMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Resizable = false;
            this.ShadowType = MetroFramework.Forms.MetroFormShadowType.DropShadow;
            this.ShowIcon = false;
            this.Text = "软件升级";
            this.Theme = MetroFramework.MetroThemeStyle.Light;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.tctMain.ResumeLayout(false);
            this.tpShowVersionIsNew.ResumeLayout(false);
            this.tpShowVersionIsNew.PerformLayout();
            this.tpGetVersion.ResumeLayout(false);
            this.tpGetVersion.PerformLayout();
            this.tpUpdateTrue.ResumeLayout(false);
            this.tpUpdateFalse.ResumeLayout(false);
            this.tpUpdateFalse.PerformLayout();
            this.tpDownloadFile.ResumeLayout(false);
            this.tpDownloadFile.PerformLayout();
            this.tpDesZipFile.ResumeLayout(false);
            this.tpDesZipFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.metroStyleManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private MetroFramework.Components.MetroStyleExtender metroStyleExtender1;
        private MetroFramework.Controls.MetroTabControl tctMain;
        private MetroFramework.Controls.MetroTabPage tpGetVersion;
        private MetroFramework.Controls.MetroTabPage tpShowVersionIsNew;
        private MetroFramework.Controls.MetroLabel txtShowVersionHint;
        private MetroFramework.Controls.MetroTabPage tpUpdateTrue;
        private MetroFramework.Controls.MetroLabel metroLabel1;
        private MetroFramework.Controls.MetroLabel metroLabel2;
        private MetroFramework.Controls.MetroLabel txtCurVersion;
        private MetroFramework.Controls.MetroLabel metroLabel3;
        private MetroFramework.Controls.MetroLabel txtNewVersion;
        private MetroFramework.Controls.MetroLabel metroLabel5;
        private MetroFramework.Controls.MetroLabel txtUpdateContent;
        private MetroFramework.Controls.MetroTabPage tpUpdateFalse;
        private MetroFramework.Controls.MetroLabel txtNewVersion1;
        private MetroFramework.Controls.MetroLabel txtCurVersion1;
        private MetroFramework.Controls.MetroLabel txtUpdateContent1;
        private MetroFramework.Controls.MetroLabel metroLabel9;
        private MetroFramework.Controls.MetroLabel metroLabel10;
        private MetroFramework.Controls.MetroLabel metroLabel11;
        private MetroFramework.Controls.MetroLabel metroLabel12;
        private MetroFramework.Controls.MetroButton btnCancelShowVersionIsNew;
        private MetroFramework.Controls.MetroLabel metroLabel13;
        private MetroFramework.Controls.MetroProgressBar progressBar1;
        private MetroFramework.Controls.MetroButton btnCancelGetVersion;
        private MetroFramework.Controls.MetroButton btnClose;
        private MetroFramework.Controls.MetroButton btnUpdate;
        private MetroFramework.Controls.MetroTabPage tpDownloadFile;
        private MetroFramework.Controls.MetroTabPage tpDesZipFile;
        private MetroFramework.Controls.MetroButton btnCancelDownload;
        private MetroFramework.Controls.MetroProgressBar proDownload;
        private MetroFramework.Controls.MetroLabel txtDownloadProcess;
        private MetroFramework.Controls.MetroProgressBar proUpdate;
        private MetroFramework.Controls.MetroLabel txtUpdateHint;
        private MetroFramework.Controls.MetroLabel metroLabel17;
        private MetroFramework.Controls.MetroLabel metroLabel16;
        private MetroFramework.Components.MetroStyleManager metroStyleManager1;
        private MetroFramework.Controls.MetroCheckBox chkRemind;
        private MetroFramework.Controls.MetroButton btnUpdate1;
        private MetroFramework.Controls.MetroButton btnCancel;
    }
}
