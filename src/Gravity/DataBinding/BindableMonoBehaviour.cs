/*
 * Gives a Unity component PropertyChanged events carrying the sender and a property name;
 * SetProperty writes a field and notifies only on a real change, and a null name means all
 * properties changed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Bindable scene component; same change rules as BindableObject.
    /// </summary>
    public class BindableMonoBehaviour : MonoBehaviour, INotifyPropertyChanged
    {
        public event Action<object, string> PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Compared by EqualityComparer<T>.Default, so setting 5 over 5 returns false and
            // raises nothing.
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
