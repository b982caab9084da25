/*
 * Loads the Pen and EraserCur cursors through CursorCreater on a new thread and passes both to
 * M_Action_Progress. Any failure, including an unassigned callback, is swallowed, and then no
 * callback happens.
 */
using System;
using System.Media;
using System.Threading;
using System.Windows.Input;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class UserCursorIsCanSetCheck
    {
        public Action<System.Windows.Input.Cursor, System.Windows.Input.Cursor> M_Action_Progress;
        Thread serverThread;
        public void CanSetCheck()
        {
            serverThread = new Thread(() =>
            {
                try
                {
                    Cursor cur1 = CursorCreater.GetCursorFromResource("Pen");
                    Cursor cur2 = CursorCreater.GetCursorFromResource("EraserCur");
                    // This runs on the worker thread, so a handler that touches WPF UI must switch
                    // to the dispatcher.
                    M_Action_Progress(cur1,cur2);
                }
                catch
                {
                }
            });
            serverThread.Start();
        }   
    }
}
