/*
 * Checks for hardware and records the result as HardCheck/Status in the ini file. HardWareCheck
 * starts a thread that waits three seconds, runs DogHardWareCheck.CheckLink into
 * Constant.hasDogUsb, and writes false only when neither that flag nor Constant.hasBordUsb is set.
 * USBBoardCheck scans LibUsbDotNet's device list for one vendor and product id and writes the
 * board flag alone, so whichever write comes last decides the stored status. StopCheck aborts the
 * thread.
 */
using System;
using System.Threading;
using SolreVia.Common;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace SolreVia.Server
{
    public class DogCheckServer
    {
        public Action<bool> M_Action_Progress;
        private Thread serverThread;

        public void HardWareCheck()
        {
            //启动一个新的线程来进行检测
            serverThread= new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(3000);
                    DogHardWareCheck dogHardWare = new DogHardWareCheck();
                    Constant.hasDogUsb= dogHardWare.CheckLink();
                    // hasBordUsb is read as it stands at this moment; this thread never sets it.
                    if(!Constant.hasDogUsb&&!Constant.hasBordUsb)
                    {
                        //加密狗检查出现异常，没有插入加密狗
                        OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                    }
                    else
                    {
                        OperateIniFile.WriteIniData("HardCheck", "Status", true.ToString(), Constant.iniFile);
                    }
                }
                catch (Exception)
                {
                }
            }));
            
            serverThread.Start();
        }

        private void USBBoardCheck()
        {
            var list = UsbDevice.AllDevices;

            foreach (UsbRegistry item in list)
            {
                //找到电子白板
                if (item.Vid == 9580 && item.Pid == 110)
                {
                    Constant.hasBordUsb = true;
                    break;
                }
            }

            // Overwrites the status using the board flag only, ignoring hasDogUsb.
            OperateIniFile.WriteIniData("HardCheck", "Status", Constant.hasBordUsb.ToString(), Constant.iniFile);
        }
        public void StopCheck()
        {
            if (serverThread!=null)
            {
                // Abort raises ThreadAbortException in the thread; the catch block intercepts it,
                // but the runtime rethrows it when the catch ends, so the thread still terminates.
                serverThread.Abort();
            }
        }
    }
}
