// Stand-in for the LibUsbDotNet USB library, which no registry here serves: only the members the
// board program calls. The USB devices it looks for (the board, the dongle) are hosts that can't
// be had here, so it answers "no device": the device list is empty and no arrival is reported.
using System;
using System.Collections.Generic;
using LibUsbDotNet.Main;

namespace LibUsbDotNet
{
    public static class UsbDevice
    {
        public static UsbRegDeviceList AllDevices
        {
            get { return new UsbRegDeviceList(); }
        }
    }
}

namespace LibUsbDotNet.Main
{
    public class UsbRegistry
    {
        public int Vid { get; set; }
        public int Pid { get; set; }
    }

    public class UsbRegDeviceList : List<UsbRegistry>
    {
    }
}

namespace LibUsbDotNet.DeviceNotify
{
    public enum EventType
    {
        DeviceArrival,
        DeviceRemoveComplete
    }

    public class UsbDeviceNotifyInfo
    {
        public int IdVendor { get; set; }
        public int IdProduct { get; set; }
    }

    public class DeviceNotifyEventArgs : EventArgs
    {
        public UsbDeviceNotifyInfo Device { get; set; }
        public EventType EventType { get; set; }
    }

    public interface IDeviceNotifier
    {
        bool Enabled { get; set; }
        event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
    }

    public static class DeviceNotifier
    {
        public static IDeviceNotifier OpenDeviceNotifier()
        {
            return new NoDeviceNotifier();
        }

        private class NoDeviceNotifier : IDeviceNotifier
        {
            public bool Enabled { get; set; }
            public event EventHandler<DeviceNotifyEventArgs> OnDeviceNotify;
        }
    }
}
