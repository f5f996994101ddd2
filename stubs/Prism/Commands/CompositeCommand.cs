// Stand-in for Prism (Prism.Commands.CompositeCommand): one command that runs every registered command.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Prism.Commands
{
    public class CompositeCommand : ICommand
    {
        readonly List<ICommand> _commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public void RegisterCommand(ICommand command)
        {
            _commands.Add(command);
            command.CanExecuteChanged += (sender, e) => CanExecuteChanged?.Invoke(this, e);
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            // With no registered commands this stub gives true, whereas Prism's CompositeCommand
            // gives false.
            return _commands.All(command => command.CanExecute(parameter));
        }

        public void Execute(object parameter)
        {
            foreach (var command in _commands.ToArray())
            {
                command.Execute(parameter);
            }
        }
    }
}
