/*
 * Event data pairing an integer progress value with an arbitrary argument object.
 */
using System;

namespace JaldeLia.Update.Models.FileUpdate
{
    public class FileUpdateProgressChangedEventArgs : EventArgs
    {
        public int Process { get; set; }
        public object Argument { get; set; }
    }
}
