/*
 * Gives view models a PropertyChanged event and a helper that raises it for a named property.
 */
using System;
using System.ComponentModel;

namespace GameControlService.Features
{
    public class PCUiModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the call does nothing; only a NullReferenceException thrown by a
        /// handler is caught and logged, and other handler exceptions reach the caller.
        /// </summary>
        public void OnPropertyChanged(string Name)
        {
            try
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
            }
            catch (NullReferenceException Ex)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "PCUiModelBase::OnPropertyChanged | PropertyChanged?.Invoke Failed! (" + Name + ") | " + Ex.Message.ToString());
            }
        }
    }
}
