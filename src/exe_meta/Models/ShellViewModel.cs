/*
 * Exposes the ShellStatus and ShellCommands instances received through the constructor so the
 * shell view can bind to them.
 */
namespace exe_meta
{
    class ShellViewModel
    {
        public ShellViewModel(ShellStatus shellStatus, ShellCommands shellCommands)
        {
              ShellStatus = shellStatus;
              ShellCommands = shellCommands;
        }

        public ShellStatus    ShellStatus   { get; set; }
        public ShellCommands  ShellCommands { get; set; }
    }
}
