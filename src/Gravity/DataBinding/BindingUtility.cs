using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.DataBinding
{
    public static class BindingUtility
    {
        /// <summary>
        /// Adds the binding to the data context of the view and returns that context, which the
        /// binding is later removed from.
        /// </summary>
        public static void AddBinding(IBinding binding, Transform transform, out IDataContext dataContext)
        {
            AddBinding(new[] { binding }, transform, out dataContext);
        }

        public static void AddBinding(IEnumerable<IBinding> bindings, Transform transform, out IDataContext dataContext)
        {
            dataContext = BindingManager.Instance;
            foreach (var binding in bindings)
                dataContext.AddBinding(binding);
        }

        public static void RemoveBinding(IBinding binding, IDataContext dataContext)
        {
            RemoveBinding(new[] { binding }, dataContext);
        }

        /// <summary>
        /// A binder destroyed before its Start has no context and nothing to remove.
        /// </summary>
        public static void RemoveBinding(IEnumerable<IBinding> bindings, IDataContext dataContext)
        {
            if (dataContext == null)
                return;
            foreach (var binding in bindings)
                dataContext.RemoveBinding(binding);
        }

        /// <summary>
        /// Follows a path of public properties, each optionally indexed: "LevelItemList[2].Title".
        /// A null on the way gives null.
        /// </summary>
        public static object GetValue(object source, string path)
        {
            foreach (var segment in path.Split('.'))
            {
                if (source == null)
                    return null;
                var bracket = segment.IndexOf('[');
                var name = bracket < 0 ? segment : segment.Substring(0, bracket);
                var property = source.GetType().GetProperty(name);
                if (property == null)
                    throw new ArgumentException(string.Format("{0} has no property {1}", source.GetType().Name, name));
                source = property.GetValue(source, null);
                if (bracket >= 0 && source != null)
                    source = ((IList)source)[int.Parse(segment.Substring(bracket + 1).TrimEnd(']'))];
            }
            return source;
        }
    }
}
