/*
 * Entry point of the updater. It allows only one running copy, asks the update server for the
 * newest version and then decides whether to show Form1 and in which mode. In automatic mode the
 * query finishes before any window exists, and the process exits quietly unless a newer version is
 * either mandatory or not deferred by the reminder settings. In manual mode the form opens at once
 * with mode 0 and later receives the query result.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using JaldeLia.Update.Common;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;

namespace JaldeLia.Update
{
    static class Program
    {
        private static string startMutexStr = "jalneza_soft_JaldeLia_pc_update_bb_2015_start_mutex";

        public delegate UpdateInfo GetUpdateVersionHandel();

        /// <summary>
        /// Kept in a static field so the mutex stays referenced while the application runs and can
        /// be closed on ApplicationExit.
        /// </summary>
        private static Mutex systemStartMutex;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                bool isCreeated;
                // With initiallyOwned set to true, the first process both creates and owns the
                // mutex; isCreeated is false when another process already holds the name, so a
                // second start exits with code 0.
                systemStartMutex = new Mutex(true, startMutexStr, out isCreeated);

                if (!isCreeated)
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception)
            {
                Environment.Exit(0);
            }

            Application.ApplicationExit += ApplicationOnApplicationExit;

            // This must be set before GetVersionCallBack runs, because that method reads it to
            // decide whether to wait first.
            LocalSettings.IsAutoUpdate = UpdateHelper.GetIsAutoRefresh(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            GetUpdateVersionHandel handel = GetVersionCallBack;

            if (LocalSettings.IsAutoUpdate)
            {
                //是自动刷新
                var ar = handel.BeginInvoke(null, null);
                // EndInvoke blocks until the query returns, so in automatic mode the check is
                // effectively synchronous.
                var updateInfo = handel.EndInvoke(ar);

                if (updateInfo == null)
                {
                    Environment.Exit(0);
                    return;
                }

                var updateStatus = updateInfo.UpdateStatus;

                if (updateStatus == UpdateStatus.Success)
                {
                    //刷新完成
                    if (updateInfo.VersionInfo != null)
                    {
                        // An exact string match with the configured version means nothing newer:
                        // "2.1.0" against "2.1.0" exits, while "2.1.1" continues.
                        if (updateInfo.VersionInfo.ShowVersion == UpdateConfigInfo.Instance.ShowVersion)
                        {
                            //没有新的版本
                            Environment.Exit(0);
                            return;
                        }

                        LocalSettings.UpdateVersion = updateInfo.VersionInfo;

                        if (updateInfo.VersionInfo.IsMustUpdate)
                        {
                            Application.Run(new Form1(1)); //强制升级
                        }
                        else
                        {
                            // A non-mandatory update is skipped when reminding is on and the
                            // deferred version equals the one offered; any other offered version
                            // shows the prompt again.
                            if (UpdateConfigInfo.Instance.IsRemine && UpdateConfigInfo.Instance.RemineVersion == updateInfo.VersionInfo.ShowVersion)
                            {
                                //推迟升级
                                Environment.Exit(0);
                                return;
                            }

                            Application.Run(new Form1(2)); //提示升级
                        }
                    }
                    else
                    {
                        Environment.Exit(0);
                        return;
                    }
                }
                else
                {
                    Environment.Exit(0);
                    return;
                }
            }
            else
            {
                //手动刷新
                var frm = new Form1(0);
                // The callback runs on a thread-pool thread, not the thread running
                // Application.Run. It passes the result to the form, even when that result is
                // null.
                handel.BeginInvoke(ar => { frm.ShowUpdateInfo(handel.EndInvoke(ar)); }, null);

                Application.Run(frm);
            }
        }

        private static void ApplicationOnApplicationExit(object sender, EventArgs eventArgs)
        {
            if (systemStartMutex != null)
            {
                systemStartMutex.Close();
            }
        }

        /// <summary>
        /// 获取刷新结果的返回值
        /// </summary>
        /// <returns>刷新结果</returns>
        public static UpdateInfo GetVersionCallBack()
        {
            // Only the manual path waits one second, which gives Application.Run time to bring up
            // the form before the result arrives.
            if (!LocalSettings.IsAutoUpdate)
            {
                Thread.Sleep(1000);
            }

            try
            {
                var updateUrl = GetFileUrl.GetUpdateInfoUrl(UpdateConfigInfo.Instance.Address, UpdateConfigInfo.Instance.Port,
                    UpdateConfigInfo.Instance.ProductCode, UpdateConfigInfo.Instance.ShowVersion);

                // An empty response, like any exception below, yields null, and a null result
                // makes automatic mode exit.
                var downStr = HttpHelper.HttpGet(updateUrl);

                if (!string.IsNullOrEmpty(downStr))
                {
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<UpdateInfo>(downStr);
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
