/*
 * Sends one usage log to the server on a background thread for each UploadUserLog call. It
 * overwrites the fields of the shared Constant.userLogJson with the current user, machine
 * identifiers, OS version, and start and close times. It then serializes the object, posts it as a
 * json query value and logs the returned code. Any failure is swallowed without logging.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UploadUserLogServer
    {

        public System.Action<UserSourceResultJson> M_Action_DealUserSourceResul;
        public System.Action<string, int> M_Action_DealUserSources;
        Thread t1;

        /// <summary>
        /// 上传用户日志
        /// </summary>
        public void UploadUserLog()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Hashtable dataType = new Hashtable();
                    // userId is cleared first, so the log carries an empty id when no one is
                    // logged in rather than a previous user's id.
                    Constant.userLogJson.userId = "";
                    if (Constant.Login_UserList.Count > 0)
                    {
                        Constant.userLogJson.userId = Constant.Login_UserList[0].UserId;
                    }
                    Constant.userLogJson.macAddress = Constant.MacAdress;
                    Constant.userLogJson.ipAddress = ApplicationHelper.GetIPAddress();
                    Constant.userLogJson.hardwareNumber = Constant.hardwareNum;
                    Constant.userLogJson.systemLog = ApplicationHelper.GetOSVersionStr();
                    Constant.userLogJson.signOutType = "1";
                    // Close time and duration come from separate GetBeijingTime calls. useLongTime
                    // is the difference between that time and Constant.appStarttime, in the form
                    // ExecDateDiff returns.
                    Constant.userLogJson.closeTime = ApplicationHelper.GetBeijingTime().ToString("yyyy-MM-dd HH:mm:ss:ffff");
                    Constant.userLogJson.useLongTime = ApplicationHelper.ExecDateDiff(ApplicationHelper.GetBeijingTime(), Constant.appStarttime);
                    Constant.userLogJson.startTime = Constant.appStarttime.ToString("yyyy-MM-dd HH:mm:ss:ffff");
                    string json = SerializeHelper.JsonSerialize<UserLogJson>(Constant.userLogJson);
                    dataType["json"] = json;
                    string url = Constant.RedirectUrl;
                    string url2 = "comms/software/record/save";
                    // The request goes to <RedirectUrl>/comms/software/record/save, with the
                    // serialized object as the json value.
                    string url3 = url + "/" + url2 + "?json=" + json;
                    UserLogPostResult jso = ServiceHelper.GetjsonModel<UserLogPostResult>(ServiceHelper.PostJson(url3));
                    // A null parse result is logged as "no reply" instead of being treated as an
                    // error.
                    if (jso != null)
                    {
                        LogHelper.Info("日志提交结果：" + jso.code);
                    }
                    else
                    {
                        LogHelper.Info("日志提交结果：无返回");
                    }
                }
                catch
                {

                }

            });

            t1.IsBackground = true;
            t1.Start();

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
    }
}
