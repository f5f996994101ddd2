// Stand-in for dll_wpf.wrapper.Logs, the maker's binding to the native library's message logs:
// messages with their level (0 info, 1 warning, 2 error) behind an IntPtr handle. Every call returns 0 on success.
using System;
using System.Collections.Generic;

namespace dll_wpf
{
    public static partial class wrapper
    {
        const UInt32 LOG_LEVEL_INFO = 0;
        const UInt32 LOG_LEVEL_WARNING = 1;

        class LogMsgs : List<(UInt32 Level, String Msg)>
        {
        }

        public static class Logs
        {
            public static int scePubToolsLogsCreate(ref IntPtr logs)
            {
                return CreateHandle(new LogMsgs(), ref logs);
            }

            public static int scePubToolsLogsDestroy(IntPtr logs)
            {
                return DestroyHandle(logs);
            }

            public static int scePubToolsLogsGetNumMsgs(IntPtr logs, ref int num_msgs)
            {
                var msgs = Get<LogMsgs>(logs);
                if (msgs == null)
                {
                    return ERROR;
                }
                num_msgs = msgs.Count;
                return SUCCESS;
            }

            public static int scePubToolsLogsGetMsg(IntPtr logs, int msg_no, ref String msg, ref UInt32 level)
            {
                var msgs = Get<LogMsgs>(logs);
                if ((msgs == null) || (msg_no < 0) || (msg_no >= msgs.Count))
                {
                    return ERROR;
                }
                (level, msg) = msgs[msg_no];
                return SUCCESS;
            }
        }
    }
}
