/*
 * Opens the hardware serial port on a worker thread after a 100 ms pause, with line settings from
 * Constant. The result goes to M_Action_Progress: true once the port is open, and false from Open
 * when opening throws. No callback is made if the port was already open.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using SolreVia.Common;

namespace SolreVia.Server
{
    /// <summary>
    /// 硬件设置工具
    /// </summary>
    public class HardwareNumCheckServer
    {
        public Action<bool> M_Action_Progress;
        Thread serverThread;
        /// <summary>
        /// 硬件序列号检测
        /// </summary>
        /// <param name="ComDevice">串口</param>
        /// <param name="portName">串口名字</param>
        public void HardwareNumCheck(SerialPort ComDevice, string portName)
        {
            serverThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //线程休息100ms
                    Thread.Sleep(100);
                    LogHelper.Info("准备打开串口");
                    // An already open port is left alone, and in that case nothing is reported.
                    if (!ComDevice.IsOpen)
                    {
                        Open(ComDevice, portName, Constant.BaudRate, Constant.DataBits, Constant.StopBits, Constant.Parity, Constant.Handshaking); //打开串口
                        if (ComDevice.IsOpen)
                        {
                            M_Action_Progress(true);
                        }
                    }
                }
                catch
                {

                }
            }));
            serverThread.Start();
        }
        /// <summary>
        /// The settings arrive as strings. A non-numeric baud rate or data-bit count throws before
        /// the try block, so no false is reported here; the caller's catch swallows that exception.
        /// </summary>
        public void Open(SerialPort ComDevice, string portName, string baudRate, string dataBits, string stopBits, string parity, string handshake)  //串口的初始化
        {
            ComDevice.PortName = portName;//串口名字
            ComDevice.BaudRate = Convert.ToInt32(baudRate);//波特率
            ComDevice.DataBits = (int)Convert.ToInt16(dataBits);//8位
            // RTS and DTR are raised only when the handshake is "None".
            if (handshake == "None")
            {
                ComDevice.RtsEnable = true;
                ComDevice.DtrEnable = true;
            }

            try
            {
                // Enum.Parse needs member names such as "One", "None" or "Even", and a bad name
                // falls into the catch below. Writes time out after 1000 ms.
                ComDevice.StopBits = (StopBits)System.Enum.Parse(typeof(StopBits), stopBits);
                ComDevice.Parity = (Parity)System.Enum.Parse(typeof(Parity), parity);
                ComDevice.Handshake = (Handshake)System.Enum.Parse(typeof(Handshake), handshake);
                ComDevice.WriteTimeout = 1000;
                LogHelper.Info("正在打开串口");
                ComDevice.Open();
            }
            catch (Exception ex)
            {
                LogHelper.Info("串口打开失败，原因：" + ex.Message);
                M_Action_Progress(false);//串口打开失败
            }
        }
    }
}
