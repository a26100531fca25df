using System;
using System.Collections.Generic;

namespace Gravity
{
    /// <summary>
    /// Keeps one dirty bit per property in a single byte, so that a message writes only the fields
    /// that changed since it was last sent. A property set to the value it already holds stays clean.
    /// </summary>
    public class MarkableObject : IMarkable
    {
        protected byte dirtyFlags;

        int IMarkable.DirtyFlags
        {
            get { return dirtyFlags; }
            set { dirtyFlags = (byte)value; }
        }

        protected void SetProperty<T>(ref T field, T value, int bit)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;

            field = value;
            dirtyFlags |= (byte)(1 << bit);
        }

        /// <summary>
        /// For a property kept in another object: the setter stores the value there.
        /// </summary>
        protected void SetProperty<T>(T current, T value, Action<T> setter, int bit)
        {
            if (EqualityComparer<T>.Default.Equals(current, value))
                return;

            setter(value);
            dirtyFlags |= (byte)(1 << bit);
        }
    }
}
