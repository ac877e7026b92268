// 替身：厂商框架 HSUCF.WPF.Core 的 RelayCommand，只含本库调用的成员。
using System;
using System.Windows.Input;

namespace HSUCF.WPF.Core
{
    /// <summary>
    /// 执行时运行给定动作的命令
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// 命令总是可执行，此事件不会引发
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
