/*
 * Drives the file menu and the window's lifecycle: new, open, save, save-as, verify, about,
 * drag-and-drop, first render and closing. Handlers that replace or close the document first call
 * AskIfDirty, which may itself save. They then act on the shared ParamModel and publish
 * InitTreeViewEvent, so the tree is rebuilt from the new content. Several commands are registered
 * with the shell's composite commands, so shell-level triggers reach this class. File dialogs are
 * raised through interaction requests, and the chosen path comes back through a callback.
 */
using System;
using System.Windows;
using exe_meta.Models;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using dll_wpf.dialogs;

namespace exe_meta.ViewModels
{
    class MenuViewModel : BindableBase
    {
        //
        // Message codes
        //
        public const string MSG_CODE_E_UI_FILE_OPEN_FAILED    = "File open failed.\r\n({0})";
        public const string MSG_CODE_E_UI_FILE_SAVE_FAILED    = "File save failed.\r\n({0})";
        public const string MSG_CODE_I_UI_SAVE_CHANGES        = "Save changes?";
        public const string MSG_CODE_I_UI_SAVE_CHANGES_TO     = "Save changes to {0}?";
        
        //
        // File filter
        //
        public const string DIALOG_FILTER_STRING = "Param Files(*.json)|*.json|all files(*.*)|*.*";
        
        //
        // Interaction Requests
        //
        public InteractionRequest<OpenFileDialogConfirmation> OpenFileDialogRequest    { get; } = new InteractionRequest<OpenFileDialogConfirmation>();
        public InteractionRequest<SaveFileDialogConfirmation> SaveFileDialogRequest    { get; } = new InteractionRequest<SaveFileDialogConfirmation>();
        public InteractionRequest<VersionDialogNotification>  VersionDialogRequest     { get; } = new InteractionRequest<VersionDialogNotification>();
        public InteractionRequest<INotification>              MsgDialogRequest         { get; } = new InteractionRequest<INotification>();
        
        /// <summary>
        /// Shared document model; every load, save, verify and dispose here goes through it.
        /// </summary>
        ParamModel         Param        { get; set; }
        /// <summary>
        /// Supplies the dirty flag, the current file name and the application name used in prompts
        /// and dialog titles.
        /// </summary>
        public  ShellStatus ShellStatus { get; set; }
        ShellCommands      ShellCommands { get; set; }
        IEventAggregator   Event        { get; set; }

        //
        // ctor
        //
        public MenuViewModel(ParamModel param, ShellStatus shellStatus, ShellCommands shellCommands, IEventAggregator ea)
        {
            //
            // DI
            //
            Param         = param;
            ShellStatus   = shellStatus;
            ShellCommands = shellCommands;
            Event         = ea;

            //
            // Register commands
            //
            NewCommand            = new DelegateCommand(NewExecute);
            // Each RegisterCommand attaches the local command to the shell's composite command for
            // the same role, so invoking the shell command runs the handler here.
            ShellCommands.NewCommand.RegisterCommand(NewCommand);
            OpenCommand           = new DelegateCommand(OpenExecute);
            ShellCommands.OpenCommand.RegisterCommand(OpenCommand);
            SaveCommand           = new DelegateCommand(SaveExecute);
            ShellCommands.SaveCommand.RegisterCommand(SaveCommand);
            SaveAsCommand         = new DelegateCommand(SaveAsExecute);
            // Save As, Verify and About are not registered with the shell commands.
            VerifyCommand         = new DelegateCommand(VerifyExecute);
            AboutCommand          = new DelegateCommand(AboutExecute);
            DropCommand           = new DelegateCommand<Object>(DropExecute);
            ShellCommands.DropCommand.RegisterCommand(DropCommand);
            ContentRenderedCommand = new DelegateCommand(ContentRenderedExecute);
            ShellCommands.ContentRenderedCommand.RegisterCommand(ContentRenderedCommand);
            ClosingCommand        = new DelegateCommand<Object>(ClosingExecute);
            ShellCommands.ClosingCommand.RegisterCommand(ClosingCommand);
        }

        /// <summary>
        /// Returns true when the caller may go on to replace or close the document: nothing is
        /// unsaved, the user chose No, or a save succeeded. Cancel, a cancelled save dialog or a
        /// failed save returns false.
        /// </summary>
        bool AskIfDirty()
        {
            // Not dirty, OK
            if (!ShellStatus.IsDirty)
            {
                return true;
            }

            // Dirty!
            MessageBoxResult r = MessageBox.Show(((ShellStatus.FileName == null) ? MSG_CODE_I_UI_SAVE_CHANGES : String.Format(MSG_CODE_I_UI_SAVE_CHANGES_TO, ShellStatus.FileName)),
            ShellStatus.AppName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            if (r == MessageBoxResult.Cancel)
            {
                return false;
            }
            if (r == MessageBoxResult.No)
            {
                return true;
            }
            // Yes saves to the existing path, or shows the save dialog when the document has never
            // been saved.
            return Save(false);
        }
        
        /// <summary>
        /// With IsSaveAs false the model's known path is reused. Otherwise, or when there is no
        /// path yet, the save dialog supplies one, pre-filled with the current file name.
        /// </summary>
        bool Save(bool IsSaveAs)
        {
            String path = null;
            if (IsSaveAs || (Param.Path == null))
            {
                // Save As (overwrite)
                SaveFileDialogRequest.Raise(new SaveFileDialogConfirmation()
                {
                    Filter = DIALOG_FILTER_STRING,
                    FileName = ShellStatus.FileName
                }, c => { path = c.FileName; });
            }
            else
            {
                // Overwrite
                path = Param.Path;
            }

            // Did you choose a path? (or cancel?)
            if (path == null)
            {
                // Null means no path was chosen, so nothing is written and false propagates back
                // to AskIfDirty.
                return false;
            }
            
            // Save
            if (!Param.Save(path))
            {
                // The error is shown to the user here, so callers only need the boolean.
                MessageBox.Show(String.Format(MSG_CODE_E_UI_FILE_SAVE_FAILED, path), ShellStatus.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads the file into the shared model and reports any failure in a message box. It does
        /// not refresh the tree, so callers publish InitTreeViewEvent after a success.
        /// </summary>
        bool Open(String path)
        {
            // Did you choose a path? (or cancel?)
            if (path == null)
            {
                return false;
            }
            
            // Open
            if (!Param.Open(path))
            {
                MessageBox.Show(String.Format(MSG_CODE_E_UI_FILE_OPEN_FAILED, path), ShellStatus.AppName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
        
        void InitTreeView()
        {
            // Published without a payload after each new or opened document, so listeners must
            // reread the model themselves.
            Event.GetEvent<InitTreeViewEvent>().Publish();
        }

#region 
        //
        // NewCommand
        //
        public DelegateCommand NewCommand { get; }
        void NewExecute()
        {
            if (!AskIfDirty())
            {
                return;
            }
            // The dirty check has already run, because New discards the current content.
            Param.New();
            // Unlike the startup default, a New from the menu also seeds the predefined parameters
            // before the tree is rebuilt.
            Param.AddPredefinedParams();
            InitTreeView();
        }
#endregion

#region 
        //
        // OpenCommand
        //
        public DelegateCommand OpenCommand { get; }
        void OpenExecute()
        {
            if (!AskIfDirty())
            {
                return;
            }
            
            // Stays null unless the dialog callback assigns a chosen file name.
            String path = null;
            
            //
            // Request a path to open
            //
            OpenFileDialogRequest.Raise(new OpenFileDialogConfirmation()
            {
                Filter = DIALOG_FILTER_STRING
            }, c => { path = c.FileName; });
            
            // Did you choose a path? (or cancel?)
            if (path == null)
            {
                return;
            }
            if (Open(path))
            {
                InitTreeView();
            }
        }
#endregion

#region 
        //
        // SaveCommand
        //
        public DelegateCommand SaveCommand { get; }
        void SaveExecute()
        {
            // The result is ignored because Save already reports errors to the user.
            Save(false);
        }
#endregion

#region 
        //
        // SaveAsCommand
        //
        public DelegateCommand SaveAsCommand { get; }
        void SaveAsExecute()
        {
            // Always shows the save dialog, even when the document already has a path.
            Save(true);
        }
#endregion

#region 
        //
        // VerifyCommand
        //
        public DelegateCommand VerifyCommand { get; }
        void VerifyExecute()
        {
            IntPtr Logs = IntPtr.Zero;
            // The log handle is created by the model, filled by Verify and shown in the dialog,
            // then released with DeleteLogs. If creation or verification fails, nothing is shown.
            if (Param.CreateLogs(ref Logs) && (Logs != IntPtr.Zero) && Param.Verify(Logs))
            {
                MsgDialogRequest.Raise(new LogMsgDialogNotification()
                {
                    Title = ((ShellStatus.FileName != null) && (ShellStatus.FileName.Length > 0) ?
                        (String.Format("Verify result - {0}", ShellStatus.FileName)) :
                        ("Verify result")),
                    Logs = Logs,
                    MinMsgLevel = 0
                });
                Param.DeleteLogs(Logs);
            }
        }
#endregion

#region 
        //
        // AboutCommand
        //
        public DelegateCommand AboutCommand { get; }
        void AboutExecute()
        {
            VersionDialogRequest.Raise(new VersionDialogNotification());
        }
#endregion

#region 
        //
        // DropCommand
        //
        public DelegateCommand<Object> DropCommand { get; }
        /// <summary>
        /// The parameter is the raw drag event. Dropped files arrive as a string array under the
        /// FileDrop format, and only the first one is opened.
        /// </summary>
        void DropExecute(object parameter)
        {
            // Witchcraft
            String[] files = (parameter as DragEventArgs).Data.GetData(DataFormats.FileDrop) as String[];
            
            // Exception
            if (files == null)
            {
                // Drops that carry no file list are ignored before any prompt appears.
                return;
            }
            
            // The dirty prompt comes after the file check, so a drop without files never asks
            // about saving.
            if (!AskIfDirty())
            {
                return;
            }

            if (Open(files[0]))
            {
                InitTreeView();
            }
        }
#endregion

#region 
        //
        // ContentRenderedCommand
        //
        public DelegateCommand ContentRenderedCommand { get; }
        void ContentRenderedExecute()
        {
            // Args[0] is the program itself, so a file to open must be Args[1]; further arguments
            // are ignored.
            String[] Args = Environment.GetCommandLineArgs();
            if (Args == null)
            {
                return;
            }
            
            // Start with a file specified at the command line
            if ((Args.Length > 1) && (Open(Args[1])))
            {
                InitTreeView();
                return;
            }

            // Default
            Param.New();
            // With no argument, or when opening it fails, an empty document without predefined
            // parameters is created so the tree has content to show.
            InitTreeView();
        }
#endregion

#region 
        //
        // ClosingCommand
        //
        public DelegateCommand<Object> ClosingCommand { get; }
        void ClosingExecute(object parameter)
        {
            // The parameter is the window's closing CancelEventArgs. Setting Cancel keeps the
            // window open when the user cancels the prompt or the save fails.
            System.ComponentModel.CancelEventArgs e = parameter as System.ComponentModel.CancelEventArgs;
            if (!AskIfDirty())
            {
                e.Cancel = true;
                return;
            }
            // The model is disposed only once closing will go ahead, after any save has finished.
            Param.Dispose();
        }
#endregion

    } // class MenuViewModel
} // namespace exe_meta.ViewModels
