/*
 * Base for view models: RaisePropertyChanged tells bound views the named property changed, doing
 * nothing without subscribers.
 */
using System.ComponentModel;

namespace Ec_Link
{
    public class BaseVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
