/*
 * Base class whose Set helper assigns a backing field and raises PropertyChanged named after the
 * calling property.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Calvelix.Domain.Common
{
    public class NotifyingDomainModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Set<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            oldValue = newValue;
            // Raised even when the new value equals the old one.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
