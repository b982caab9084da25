/*
 * Runs OCR on an image file on a new thread, hands the returned JSON text to M_Action_CutPic, then
 * sends a user-integral update request built from Constant values. M_Action_CutPic must be
 * assigned before PicOCR is called, because the thread invokes it directly.
 */
using System;
using System.IO;
using System.Threading;
using SolreVia.Common;

namespace SolreVia.Server
{
    /// <summary>
    /// 百度OCR识别类
    /// </summary>
    public class BaiduOCRServer
    {
        //识别后的回掉
        public Action<string> M_Action_CutPic;

        private Thread t1;

        /// <summary>
        /// 图片OCR识别
        /// </summary>
        /// <param name="picPath">图片路径</param>
        public void PicOCR(string picPath)
        {
            // Each call replaces t1 with a new thread, and any earlier thread keeps running and
            // can still report its own result.
            t1 = new Thread(() =>
                {
                    // Records whether the callback already received OCR output, so the catch block
                    // sends an empty string only when it has not.
                    bool isCutPic = false;
                    try
                    {
                        #region 多线程--百度OCR识别
                        // A missing file skips OCR with no callback, so the callback then fires
                        // only if the later request throws.
                        if (File.Exists(picPath))
                        {
                            BaiduOCR baiduOCR = new BaiduOCR();
                            string jsonStr = baiduOCR.GeneralBasicDemo("file", picPath);
                            isCutPic = true;
                            M_Action_CutPic(jsonStr);
                        }
                        #endregion

                        #region 用户行为日志
                        string baomoshiurl = Constant.RedirectUrl;
                        string addressIntegral = "comms/microLecturer/updateUserIntegral";
                        // Needs at least one entry in Constant.Login_UserList, and an empty list
                        // throws into the catch.
                        string userLogPostStr = baomoshiurl + "/" + addressIntegral + "?type=1&userId=" + Constant.Login_UserList[0].UserId + "&hasHardware=" + (Constant.IsHardware ? "1" : "0");
                        UserLogPostResult userLogPostResult = ServiceHelper.GetjsonModel<UserLogPostResult>(ServiceHelper.GetJson(userLogPostStr));
                        #endregion
                    }
                    catch
                    {
                        if (!isCutPic)
                        {
                            M_Action_CutPic("");
                        }
                    }
                });
            t1.Start();
        }
    }
}
