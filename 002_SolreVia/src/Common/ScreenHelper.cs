using System.Runtime.InteropServices;

namespace SolreVia.Common
{
    public class ScreenHelper
    {
        [DllImport("user32.dll")]
        private static extern int SetDisplayConfig(uint numPathArrayElements, System.IntPtr pathArray, uint numModeInfoArrayElements, System.IntPtr modeInfoArray, uint flags);

        private const uint SDC_APPLY = 0x00000080;
        private const uint SDC_TOPOLOGY_CLONE = 0x00000002;
        private const uint SDC_TOPOLOGY_EXTEND = 0x00000004;

        /// <summary>
        /// 设置多显示器的模式：1 复制（两个屏幕显示相同内容），其它为扩展
        /// </summary>
        public static void SetScreenMode(int mode)
        {
            SetDisplayConfig(0, System.IntPtr.Zero, 0, System.IntPtr.Zero, SDC_APPLY | (mode == 1 ? SDC_TOPOLOGY_CLONE : SDC_TOPOLOGY_EXTEND));
        }
    }
}
