// Stand-in for dll_wpf.dialogs, the maker's dialog notifications; the program's views show the dialogs.
using System;
using Prism.Interactivity.InteractionRequest;

namespace dll_wpf.dialogs
{
    public class OpenFileDialogConfirmation : Notification
    {
        public string Filter { get; set; }

        public string FileName { get; set; }
    }

    public class SaveFileDialogConfirmation : Notification
    {
        public string Filter { get; set; }

        public string FileName { get; set; }
    }

    public class VersionDialogNotification : Notification
    {
    }

    public class LogMsgDialogNotification : Notification
    {
        public IntPtr Logs { get; set; }

        public UInt32 MinMsgLevel { get; set; }
    }
}
