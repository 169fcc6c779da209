/*
 * A command object that runs the action it was made with; the optional predicate answers
 * CanExecute (always true without one).
 */
using System;
using System.Windows.Input;

namespace GameControlService
{
    public class PCUiCommandRelay : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        public event EventHandler CanExecuteChanged;

        public PCUiCommandRelay(Action<object> Execute) : this(Execute, null)
        {
        }

        public PCUiCommandRelay(Action<object> Execute, Predicate<object> CanExecute)
        {
            m_Execute = Execute;
            m_CanExecute = CanExecute;
        }

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute?.Invoke(parameter);
        }
    }
}
