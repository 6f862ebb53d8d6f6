using System;
using System.Windows.Input;

namespace LocalUpdater.Command
{
    /// <summary>
    /// 绑定到按钮的命令
    /// </summary>
    public class BindingCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public BindingCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }
}
