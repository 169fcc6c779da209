/*
 * Gives derived models a method that raises PropertyChanged with a given property name, logging a
 * NullReferenceException thrown by a handler instead of passing it on.
 */
using System.ComponentModel;

namespace GameControlService.Features
{
    public class PCUiModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public void OnPropertyChanged(string Name)
        {
            try
            {
                // With no subscribers, nothing is raised; other exception types still propagate.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
            }
            catch(System.NullReferenceException ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, $@"PCUiModelBase::OnPropertyChanged | PropertyChanged?.Invoke Failed! ({Name}) | {ex.Message}");
            }
        }
    }
}
