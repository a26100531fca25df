using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Plain bindable model: SetProperty stores a value and raises PropertyChanged when it differs.
    /// </summary>
    public class BindableObject : INotifyPropertyChanged
    {
        public event Action<object, string> PropertyChanged;

        /// <summary>
        /// Returns whether the value changed; the name defaults to the calling property.
        /// </summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;

            field = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, propertyName);
        }

        protected void NotifyAllPropertiesChanged()
        {
            NotifyPropertyChanged(null);
        }
    }
}
