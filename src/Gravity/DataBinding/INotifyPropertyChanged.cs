using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Raised with the name of the property that changed; a null name means every property.
    /// </summary>
    public interface INotifyPropertyChanged
    {
        event Action<object, string> PropertyChanged;
    }
}
