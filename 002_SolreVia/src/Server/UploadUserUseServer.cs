/*
 * Reports one usage event of the given type for the first logged-in user and this hardware number.
 * It sends a GET to comms/microLecturer/updateUserIntegral on a background thread, then parses the
 * reply and discards it.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UploadUserUseServer
    {

        public System.Action<UserSourceResultJson> M_Action_DealUserSourceResul;
        public System.Action<string, int> M_Action_DealUserSources;
        Thread t1;

        /// <summary>
        /// 上传用户使用记录
        /// </summary>
        public void UploadUserUse(string type)
        {
            t1 = new Thread(() =>
            {
                string url = Constant.RedirectUrl;
                string url2 = "comms/microLecturer/updateUserIntegral";
                // Reads Login_UserList[0] directly, so at least one logged-in user must exist when
                // the thread runs, and this body has no try/catch of its own.
                string url3 = url + "/" + url2 + "?type=" + type + "&userId=" + Constant.Login_UserList[0].UserId + "&hasHardware=" + Constant.hardwareNum;
                if (url3 != "")
                {
                    ServiceHelper.GetjsonModel<UserLogPostResult>(ServiceHelper.GetJson(url3));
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

        /// <summary>
        /// Starts t1 only while it is still Unstarted; a thread that UploadUserUse has already
        /// started is left alone.
        /// </summary>
        public void Start()
        {
            if (t1 != null && (t1.ThreadState & ThreadState.Unstarted) != 0)
            {
                t1.Start();
            }
        }
    }
}
