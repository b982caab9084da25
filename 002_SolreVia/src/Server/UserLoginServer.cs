/*
 * Completes a login on a background thread. UserLogin sends the code to the account endpoint,
 * SetUserInfo turns the reply into a WebCatUser, and the head image is saved through SetImg and
 * Download. A non-empty UnionId marks success: the user is added to Constant.Login_UserList,
 * reported through M_Action_GetLoginUser, saved to the ini file, and given a folder that becomes
 * Constant.webcatUserPath. The user's organizations and analytics identity are then registered. An
 * empty UnionId ends the thread without a callback, while an exception reports null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UserLoginServer
    {
        /// <summary>
        /// Called with the new user on success and with null after an exception. It is not called
        /// when the code yields no UnionId.
        /// </summary>
        public System.Action<WebCatUser> M_Action_GetLoginUser;
        Thread t1;

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="code"></param>
        public void UserLogin(string code)
        {
            t1 = new Thread(() =>
                {
                    try
                    {
                        string url = Constant.RedirectUrl + "/third/account/microlecturer/?code=" + code;
                        // SetUserInfo does not return null, so an invalid code shows up as an
                        // empty UnionId rather than as an exception.
                        WebCatUser web = SetUserInfo(url);
                        //若code有效
                        if (!string.IsNullOrEmpty(web.UnionId))
                        {
                            ///设置设备用户的信息
                            Constant.Login_UserList.Add(web);
                            Thread.Sleep(200);
                            M_Action_GetLoginUser(web);
                            ///登录成功更新记录内容
                            OperateIniFile.WriteIniData("UserLogin", "Uid", web.UserId, Constant.iniFile);
                            OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", web.HeadImagePath, Constant.iniFile);
                            OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", web.UserOccupationType.ToString(), Constant.iniFile);
                            OperateIniFile.WriteIniData("UserLogin", "UserName", web.UserName.ToString(), Constant.iniFile);
                            MciroLecturerControlServer mcServer = new MciroLecturerControlServer();
                            mcServer.NoteMicroLecturer();
                            ///建立特定文件夹

                            Constant.webcatUserPath = string.Format("{0}\\ElleTia\\MicroLecturer\\WhitePanelInk\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), web.UnionId);
                            // The folder is keyed by UnionId, as in
                            // <ApplicationData>\ElleTia\MicroLecturer\WhitePanelInk\<unionid>, and
                            // is created if it is missing.
                            if (!Directory.Exists(Constant.webcatUserPath))
                            {
                                Directory.CreateDirectory(Constant.webcatUserPath);
                            }
                            //获取用户机构
                            string orgUrlStr = Constant.RedirectUrl;
                            string orgUrlStr2 = "comms/zbktHardware/userOrgInfo";
                            string orgUrlStr3 = orgUrlStr + "/" + orgUrlStr2 + "?userId=" + web.UserId;
                            string orgUrlStr4 = ServiceHelper.GetJson(orgUrlStr3);
                            UserOrgResultJson us = ServiceHelper.GetjsonModel<UserOrgResultJson>(orgUrlStr4);
                            if (us != null)
                            {
                                if (us.result != null)
                                {
                                    // The shared list is cleared only when the reply has a result,
                                    // so a failed lookup keeps the previous organizations.
                                    Constant.ListUserOrg.Clear();
                                    List<UserOrgInfo> orgTemp = us.result.ToList<UserOrgInfo>();
                                    // Drops the first organization whose id is "1". The break is
                                    // required because removing from orgTemp during the foreach
                                    // would make the next enumeration step throw
                                    // InvalidOperationException.
                                    foreach (UserOrgInfo u in orgTemp)
                                    {
                                        if (u.id == "1")
                                        {
                                            orgTemp.Remove(u); break;
                                        }
                                    }
                                    Constant.ListUserOrg.AddRange(orgTemp);
                                }
                            }
                            // The cloud disk list is reloaded only if that server has already been
                            // created elsewhere.
                            if (Constant.myDiskServer != null)
                            {
                                Constant.myDiskServer.LoadCloadDiskFile();
                            }

                            SensorsAnalyticsYN.YNDataAnalytics yNDataAnalytics = SensorsAnalyticsYN.YNDataAnalyticsLocator.Current;
                            yNDataAnalytics.RegisterUserId(web.UserId);//注册用户
                            if (web.UserOccupationType == SolreVia.Enum.Occupation.Teacher)
                            {
                                //保存用户是老师
                                yNDataAnalytics.RegisterIdentiType(SensorsAnalyticsYN.IdentiType.teacher);
                            }
                            if (web.UserOccupationType == SolreVia.Enum.Occupation.Student)
                            {
                                yNDataAnalytics.RegisterIdentiType(SensorsAnalyticsYN.IdentiType.student);
                            }

                            string orgIds = "";
                            // Joins the organization ids with commas: ids 12 and 34 give "12,34",
                            // and no organizations give an empty string.
                            for (int io = 0; io < Constant.ListUserOrg.Count; io++)
                            {
                                if (io == 0)
                                {
                                    orgIds = Constant.ListUserOrg[io].id;
                                }
                                else
                                {
                                    orgIds = orgIds + "," + Constant.ListUserOrg[io].id;
                                }
                            }
                            yNDataAnalytics.RegisterOrgCode(orgIds);//注册登录用户的机构
                            yNDataAnalytics.RegisterRunType(true);
                            Dictionary<string, object> dicProp = new Dictionary<string, object>();
                            dicProp.Add("FromBusinessPartyCode", web.FromBusinessPartyCode);
                            yNDataAnalytics.RegisterSuperPropperties(dicProp);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the steps above is logged and reported as a null user.
                        LogHelper.Info("检查微信是否扫码连接成功出现异常：" + ex.Message);
                        M_Action_GetLoginUser(null);
                    }
                });

            t1.IsBackground = true;
            t1.Start();
        }

        /// <summary>
        /// Builds a WebCatUser from the login reply. A null reply or null result gives an empty
        /// user whose UnionId is null.
        /// </summary>
        private WebCatUser SetUserInfo(string url)
        {
            UserLoginResultJson userLogin = ServiceHelper.GetjsonModel<UserLoginResultJson>(ServiceHelper.GetJson(url));
            WebCatUser webUser = new WebCatUser();
            if (userLogin != null)
            {
                if (userLogin.result != null)
                {
                    webUser.UserId = userLogin.result.userId;
                    webUser.UnionId = userLogin.result.unionid;
                    // The head image is downloaded here, so HeadImagePath holds a local file path,
                    // or null if the URL is empty or the download fails.
                    webUser.HeadImagePath = SetImg(userLogin.result.headimgurl, true);
                    webUser.UserName = userLogin.result.nickname;
                    webUser.HandImageVisbil = System.Windows.Visibility.Visible;
                    webUser.FromBusinessPartyCode = userLogin.result.fromBusinessPartyCode;
                    // roleType "1" or "2" means Teacher; any other value, including null, means
                    // Student.
                    if (userLogin.result.roleType == "2" || userLogin.result.roleType == "1")
                    {
                        webUser.UserOccupationType = SolreVia.Enum.Occupation.Teacher;
                    }
                    else
                    {
                        webUser.UserOccupationType = SolreVia.Enum.Occupation.Student;
                    }
                }
            }
            return webUser;
        }

        /// <summary>
        /// Saves the picture as &lt;designInkPath&gt;\&lt;guid&gt;hand.png or &lt;guid&gt;image.png
        /// and returns that path. Returns null when picUrl is empty or Download fails.
        /// </summary>
        public string SetImg(string picUrl, bool IsHand)
        {
            Random rnd1 = new Random();
            DateTime dt = DateTime.Now;

            String fileName = "aa.png";
            if (IsHand)
            {
                fileName = "hand.png";
            }
            else
            {
                fileName = "image.png";
            }
            string fileName1 = Guid.NewGuid().ToString();
            String path = Path.Combine(Constant.designInkPath, fileName1);
            string fileNewName = null;
            if (!string.IsNullOrEmpty(picUrl))
            {
                path = path + fileName;
                if (Download(picUrl, path))
                {
                    fileNewName = path;
                }
            }
            return fileNewName;
        }

        /// <summary>
        /// If localfile exists, writing continues at its end and the request asks for bytes from
        /// that offset, so an existing 1000-byte file gives AddRange(1000). Otherwise the file is
        /// created and fetched from the start.
        /// </summary>
        public bool Download(string url, string localfile)
        {
            bool flag = false;
            long startPosition = 0;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream stream = null;
            FileStream fs = null;

            if (File.Exists(localfile))
            {
                fs = File.OpenWrite(localfile);
                startPosition = fs.Length;
                fs.Seek(startPosition, SeekOrigin.Current);
            }
            else
            {
                fs = new FileStream(localfile, FileMode.Create);
                startPosition = 0;
            }
            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;//定义最大连接数
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 60000;
                if (startPosition > 0)
                {
                    request.AddRange((int)startPosition);
                }

                response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();
                byte[] buffer = new byte[512];
                int length = stream.Read(buffer, 0, buffer.Length);
                while (length > 0)
                {
                    //文件写入  
                    fs.Write(buffer, 0, length);
                    length = stream.Read(buffer, 0, buffer.Length);
                }
                // Returns true once the body has been read to its end, even if it was empty;
                // errors are logged and return false.
                flag = true;
            }
            catch (Exception ex)
            {
                LogHelper.Info("获取用户头像出现错误：" + ex.Message);
                flag = false;
            }
            finally
            {
                // Stream, file and response are closed and the request aborted whether or not the
                // download succeeded.
                if (stream != null)
                {
                    stream.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
            }
            return flag;
        }

        public void Suspend()
        {
            if (t1 != null)
            {
                t1.Suspend();
            }
        }

        public void Resume()
        {
            if (t1 != null)
            {
                t1.Resume();
            }
        }

        public void Stop()
        { 
            if (t1 != null)
            { 
                t1.Abort();
            }
        }

        public void Start()
        {
            if (t1 != null && (t1.ThreadState & ThreadState.Unstarted) != 0)
            {
                t1.Start();
            }
        }

        /// <summary>
        /// Reads t1 without a null check, so UserLogin must have run first.
        /// </summary>
        public ThreadState Status
        {
            get
            {
                return t1.ThreadState; 
            }
        }
    }
}
