using System;
using System.Windows;
using System.Windows.Input;

namespace SolreVia.Common
{
    public class CursorCreater
    {
        /// <summary>
        /// 程序资源 Resources\{name}.cur 中的鼠标指针（Pen 画笔、EraserCur 橡皮）
        /// </summary>
        public static Cursor GetCursorFromResource(string name)
        {
            return new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/Resources/" + name + ".cur")).Stream);
        }
    }
}
