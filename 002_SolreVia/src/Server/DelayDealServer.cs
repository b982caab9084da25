/*
 * Waits the given number of milliseconds on a new thread, then calls M_Action_Progress with true
 * on that thread. Every exception is swallowed, including a null callback or an out-of-range
 * negative delay.
 */
using System;
using System.Threading;
using SolreVia.Enum;


namespace SolreVia.Server
{
    public class DelayDealServer
    {
        public Action<bool> M_Action_Progress;
        private Thread t1;

        public void DelayDeal(int timespan)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(timespan);
                    M_Action_Progress(true);                    
                }
                catch { }
            });

            t1.Start();
        }
    }
}
