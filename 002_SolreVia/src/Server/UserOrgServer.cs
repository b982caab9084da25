/*
 * Looks up a user's organizations on a background thread and passes the outcome to
 * M_Action_GetUserOrg as an array plus a status code. It sends 1 with the array when the reply has
 * a result, and 0 with null when the reply parses but has no result. It sends 2 with null when the
 * reply does not parse or an exception occurs. Stop, Start and Status act on the thread from the
 * latest GetUserOrg call.
 */
using System;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UserOrgServer
    {
        /// <summary>
        /// Must be assigned before GetUserOrg runs, because it is invoked without a null check on
        /// every outcome.
        /// </summary>
        public System.Action<UserOrgInfo[], int> M_Action_GetUserOrg; 
        Thread t1;
        /// <summary>
        /// 获取用户所属机构
        /// </summary>
        public void GetUserOrg(string userId)
        {
            t1 = new Thread(() =>
                {
                    try
                    {
                        //获取用户机构
                        string url = Constant.RedirectUrl;
                        string url2 = "comms/zbktHardware/userOrgInfo";
                        string url3 = url + "/" + url2 + "?userId=" + userId;
                        string url4 = ServiceHelper.GetJson(url3);
                        UserOrgResultJson us = ServiceHelper.GetjsonModel<UserOrgResultJson>(url4);
                        if (us != null)
                        {
                            if (us.result != null)
                            {
                                M_Action_GetUserOrg(us.result, 1);
                            }
                            else
                            {
                                M_Action_GetUserOrg(null, 0);
                            }
                        }
                        else
                        {
                            M_Action_GetUserOrg(null, 2);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info("获取用户所属机构出现异常：" + ex.Message);
                        // An exception thrown by the callback in a success branch also ends up
                        // here, which causes a second call with status 2.
                        M_Action_GetUserOrg(null, 2);
                    }
                });
            t1.IsBackground = true;
            t1.Start();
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
        /// Reads t1 without a null check, so GetUserOrg must have run first.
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
