/*
 * A background thread reads the ini file every two seconds and acts only when the stored Uid
 * differs from the last one seen. On a change it clears Constant.userList. For a non-empty Uid it
 * then builds one WebCatUser from the [UserLogin] keys, adds it, creates that user's folder and
 * invokes both callbacks. Stop aborts the thread.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using SolreVia.Common;
using SolreVia.Enum;

namespace SolreVia.Server
{
    /// <summary>
    /// 检查录课程序的登录：录课程序把登录的用户写在 Constant.iniFile 的 [UserLogin]（本程序启动、退出和注销时清空）。
    /// 登录的用户变化时更新 Constant.userList 和手机推送资源的目录，并通知板书和主窗口。
    /// </summary>
    public class CheckLoginServer
    {
        /// <summary>
        /// Both callbacks run on the polling thread, so a handler that touches WPF objects has to
        /// marshal the work to the dispatcher.
        /// </summary>
        public Action<WebCatUser> M_Action_GetWebCatUser;
        public Action<WebCatUser> M_Action_GetLoginUser;
        private Thread t1;

        public void CheckLogin()
        {
            t1 = new Thread(() =>
            {
                // It starts empty, so an empty Uid at startup counts as no change, and the first
                // non-empty Uid triggers a load.
                string loginUid = string.Empty;
                while (true)
                {
                    Thread.Sleep(2000);
                    try
                    {
                        string uid = OperateIniFile.ReadIniData("UserLogin", "Uid", "", Constant.iniFile);
                        // With an unchanged Uid the other keys are not reread, so an edited
                        // UserName alone is not picked up.
                        if (uid == loginUid)
                        {
                            continue;
                        }
                        loginUid = uid;
                        // The list is cleared before the empty check, so a logout leaves it empty
                        // without invoking either callback.
                        Constant.userList.Clear();
                        if (uid == string.Empty)
                        {
                            continue;
                        }
                        Occupation occupation;
                        // If parsing fails, occupation keeps its default value of zero.
                        System.Enum.TryParse(OperateIniFile.ReadIniData("UserLogin", "UserOccupationType", "", Constant.iniFile), out occupation);
                        WebCatUser user = new WebCatUser
                        {
                            UserId = uid,
                            UserName = OperateIniFile.ReadIniData("UserLogin", "UserName", "", Constant.iniFile),
                            HeadImagePath = OperateIniFile.ReadIniData("UserLogin", "HeadImagePath", "", Constant.iniFile),
                            HandImageVisbil = Visibility.Visible,
                            UserOccupationType = occupation
                        };
                        Constant.userList.Add(user);
                        // Example: a Uid of 42 gives the folder WhitePanelInk\42 under the roaming
                        // ApplicationData folder.
                        Constant.webcatUserPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElleTia", "MicroLecturer", "WhitePanelInk", uid);
                        Directory.CreateDirectory(Constant.webcatUserPath);
                        if (M_Action_GetWebCatUser != null)
                        {
                            M_Action_GetWebCatUser(user);
                        }
                        if (M_Action_GetLoginUser != null)
                        {
                            M_Action_GetLoginUser(user);
                        }
                    }
                    catch (Exception ex)
                    {
                        // loginUid was already updated, so a change that failed partway is not
                        // retried until the Uid changes again.
                        LogHelper.Info("检查录课程序登录出现错误：" + ex.Message);
                    }
                }
            });
            // As a background thread it does not keep the process alive when Stop is never called.
            t1.IsBackground = true;
            t1.Start();
        }

        public void Stop()
        {
            if (t1 != null)
            {
                // Abort raises ThreadAbortException inside the loop, which ends the thread.
                t1.Abort();
            }
        }
    }
}
