using System;
using System.Windows.Input;

namespace LaunchPad.Command
{
    /// <summary>
    /// 执行 ExecuteAction 的命令
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public DelegateCommand()
        {
        }

        public DelegateCommand(Action<object> executeAction)
        {
            ExecuteAction = executeAction;
        }

        /// <summary>
        /// 命令执行的方法，参数为 CommandParameter
        /// </summary>
        public Action<object> ExecuteAction { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteAction?.Invoke(parameter);
        }
    }

    /// <summary>
    /// 带参数与可执行判断的命令
    /// </summary>
    public class ParameterDelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public ParameterDelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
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
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
