/*
 * Holds six Prism composite commands for shell-level actions such as drop, close, new, open and
 * save. View models register child commands with them, so one shell action runs every registered
 * handler. It can execute only when all of those handlers can.
 */
using Prism.Commands;

namespace exe_meta
{
    public class ShellCommands
    {
            public CompositeCommand DropCommand { get; } = new CompositeCommand();
            public CompositeCommand ContentRenderedCommand { get; } = new CompositeCommand();
            public CompositeCommand ClosingCommand { get; } = new CompositeCommand();
            public CompositeCommand NewCommand { get; } = new CompositeCommand();
            public CompositeCommand OpenCommand { get; } = new CompositeCommand();
            public CompositeCommand SaveCommand { get; } = new CompositeCommand();
    }
}
