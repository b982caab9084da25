/*
 * After a two-second delay on a background thread, scans the USB devices registered with
 * LibUsbDotNet for one fixed Vid/Pid pair and sets Constant.hasBordUsb on a match. It then writes
 * HardCheck/Status to the ini file as true when that flag or Constant.hasDogUsb is set. Exceptions
 * are swallowed, so a failure during the scan leaves both the flag and the ini value unchanged.
 */
using System;
using System.Threading;
using SolreVia.Common;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace SolreVia.Server
{
    /// <summary>
    /// 早读器检测类
    /// </summary>
    public class BoardCheckServer
    {
        /// <summary>
        /// 回调
        /// </summary>
        public Action<bool> M_Action_Progress;

        private Thread serverThread;

        /// <summary>
        /// 硬件检测
        /// </summary>
        public void BoardCheck()
        {
            serverThread = new Thread(() =>
                {
                    try
                    {
                        System.Threading.Thread.Sleep(2000);

                        USBBoardCheck();
                    }
                    catch (Exception)
                    {
                    }
                });
            serverThread.Start();
        }
        /// <summary>
        /// USB硬件检测
        /// </summary>
        private void USBBoardCheck()
        {
            try
            {
                UsbRegDeviceList allDevices = UsbDevice.AllDevices;
                // Stops at the first match, and the flag is only ever set to true here, so a true
                // from an earlier check persists.
                foreach (UsbRegistry reg in allDevices)
                {
                    if (reg.Vid == 9580 && reg.Pid == 110)//早读器
                    {
                        Constant.hasBordUsb = true;
                        break;
                    }
                }
                // Status is written as false only when neither the flag from this scan nor the dog
                // flag is set.
                if (!Constant.hasDogUsb && !Constant.hasBordUsb)
                {
                    OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                }
                else
                {
                    OperateIniFile.WriteIniData("HardCheck", "Status", true.ToString(), Constant.iniFile);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void StopCheck()
        {
            // Null until BoardCheck has run, and only the thread from the latest BoardCheck call
            // is aborted.
            if (serverThread != null)
            {
                serverThread.Abort();
            }
        }
    }
}
