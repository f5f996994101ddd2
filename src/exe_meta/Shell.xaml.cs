/*
 * Main window code-behind: it takes the injected view model as DataContext and forwards
 * ContentRendered, Closing and Drop, with their event args, to the matching commands of that view
 * model's ShellCommands.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace exe_meta
{
    internal partial class Shell : Window
    {
        public Shell(ShellViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        ShellCommands ShellCommands
        {
            get { return ((ShellViewModel)DataContext).ShellCommands; }
        }

        void Window_ContentRendered(object sender, EventArgs e)
        {
            ShellCommands.ContentRenderedCommand.Execute(e);
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {
            // Passing the CancelEventArgs lets the command stop the close through e.Cancel.
            ShellCommands.ClosingCommand.Execute(e);
        }

        void Window_Drop(object sender, DragEventArgs e)
        {
            ShellCommands.DropCommand.Execute(e);
        }
    }
}
