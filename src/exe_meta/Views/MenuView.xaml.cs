/*
 * Menu code-behind that turns the view model's interaction requests into real dialogs: open and
 * save file pickers, an About box and a box of log messages. Each handler reads its input from the
 * request's context and writes any answer back into it. It then calls the callback so the view
 * model can go on.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using dll_wpf;
using dll_wpf.dialogs;
using exe_meta.ViewModels;
using Microsoft.Win32;
using Prism.Interactivity.InteractionRequest;

namespace exe_meta.Views
{
    internal partial class MenuView : UserControl
    {
        public MenuView(MenuViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Handlers are attached once here, for the view model given to the constructor.
            viewModel.OpenFileDialogRequest.Raised += ShowOpenFileDialog;
            viewModel.SaveFileDialogRequest.Raised += ShowSaveFileDialog;
            viewModel.VersionDialogRequest.Raised += ShowVersionDialog;
            viewModel.MsgDialogRequest.Raised += ShowMsgDialog;
        }

        ShellStatus ShellStatus
        {
            get { return ((MenuViewModel)DataContext).ShellStatus; }
        }

        //
        // Open and Save dialogs / FileName is the chosen path, null when cancelled
        //
        void ShowOpenFileDialog(object sender, InteractionRequestedEventArgs e)
        {
            var confirmation = (OpenFileDialogConfirmation)e.Context;
            var dialog = new OpenFileDialog() { Filter = confirmation.Filter };
            // ShowDialog gives a nullable bool, so both cancel (false) and no result (null) leave
            // FileName null.
            confirmation.FileName = (dialog.ShowDialog() == true) ? dialog.FileName : null;
            e.Callback();
        }

        void ShowSaveFileDialog(object sender, InteractionRequestedEventArgs e)
        {
            var confirmation = (SaveFileDialogConfirmation)e.Context;
            // The name the view model put into the request is offered as the default.
            var dialog = new SaveFileDialog() { Filter = confirmation.Filter, FileName = confirmation.FileName };
            confirmation.FileName = (dialog.ShowDialog() == true) ? dialog.FileName : null;
            e.Callback();
        }

        //
        // About
        //
        void ShowVersionDialog(object sender, InteractionRequestedEventArgs e)
        {
            var version = Assembly.GetEntryAssembly().GetName().Version;
            MessageBox.Show(String.Format("{0}\r\nVersion {1}", ShellStatus.AppName, version), ShellStatus.AppName);
            e.Callback();
        }

        //
        // Messages of a log, from MinMsgLevel up
        //
        void ShowMsgDialog(object sender, InteractionRequestedEventArgs e)
        {
            var notification = (LogMsgDialogNotification)e.Context;
            var text = new StringBuilder();
            int num_msgs = 0;
            // If the count call leaves num_msgs at 0, the loop is skipped and an empty box still
            // appears.
            wrapper.Logs.scePubToolsLogsGetNumMsgs(notification.Logs, ref num_msgs);
            for (int msg_no = 0; msg_no < num_msgs; msg_no++)
            {
                String msg = null;
                UInt32 level = 0;
                // Messages that cannot be fetched are skipped, as are those below MinMsgLevel:
                // with MinMsgLevel 2, levels 2 and 3 show and level 1 does not.
                if ((wrapper.Logs.scePubToolsLogsGetMsg(notification.Logs, msg_no, ref msg, ref level) == 0) && (level >= notification.MinMsgLevel))
                {
                    text.AppendLine(msg);
                }
            }
            MessageBox.Show(text.ToString(), notification.Title);
            e.Callback();
        }
    }
}
