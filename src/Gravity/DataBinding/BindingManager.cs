using System;
using System.Collections.Generic;
using System.Linq;

namespace Gravity.DataBinding
{
    /// <summary>
    /// The named binding sources and the bindings whose paths start with those names. A binding is
    /// updated when it is added, when its source is added and when the source raises a change of
    /// the first property on its path (or of every property).
    /// </summary>
    public class BindingManager : IDataContext
    {
        private static readonly BindingManager instance = new BindingManager();

        private readonly Dictionary<string, object> sources = new Dictionary<string, object>();
        private readonly Dictionary<string, Action<object, string>> handlers = new Dictionary<string, Action<object, string>>();
        private readonly List<IBinding> bindings = new List<IBinding>();

        public static BindingManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Sources by name.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Sources
        {
            get { return sources; }
        }

        /// <summary>
        /// A source added under a name already in use replaces the older one.
        /// </summary>
        public void AddSource(object source, string name)
        {
            object old;
            if (sources.TryGetValue(name, out old))
                RemoveSource(old);

            sources.Add(name, source);
            var notifier = source as INotifyPropertyChanged;
            if (notifier != null)
            {
                Action<object, string> handler = (sender, property) => UpdateBindings(name, property);
                handlers.Add(name, handler);
                notifier.PropertyChanged += handler;
            }
            UpdateBindings(name, null);
        }

        public void RemoveSource(object source)
        {
            foreach (var name in sources.Where(pair => ReferenceEquals(pair.Value, source)).Select(pair => pair.Key).ToList())
            {
                Action<object, string> handler;
                if (handlers.TryGetValue(name, out handler))
                {
                    ((INotifyPropertyChanged)source).PropertyChanged -= handler;
                    handlers.Remove(name);
                }
                sources.Remove(name);
            }
        }

        public object GetSource(string name)
        {
            object source;
            sources.TryGetValue(name, out source);
            return source;
        }

        /// <summary>
        /// The value at a full path, "SourceName.Property...", or null when the source is missing.
        /// </summary>
        public object GetValue(string path)
        {
            var dot = path.IndexOf('.');
            var source = GetSource(dot < 0 ? path : path.Substring(0, dot));
            return dot < 0 ? source : BindingUtility.GetValue(source, path.Substring(dot + 1));
        }

        public void AddBinding(IBinding binding)
        {
            bindings.Add(binding);
            var source = GetSource(SourceName(binding.Path));
            if (source != null)
                binding.UpdateTarget(source);
        }

        public void RemoveBinding(IBinding binding)
        {
            bindings.Remove(binding);
        }

        private void UpdateBindings(string name, string property)
        {
            var source = sources[name];
            foreach (var binding in bindings.ToArray())
            {
                if (SourceName(binding.Path) != name)
                    continue;
                if (property == null || FirstProperty(binding.Path) == property)
                    binding.UpdateTarget(source);
            }
        }

        private static string SourceName(string path)
        {
            var dot = path.IndexOf('.');
            return dot < 0 ? path : path.Substring(0, dot);
        }

        private static string FirstProperty(string path)
        {
            var parts = path.Split('.');
            return parts.Length < 2 ? null : parts[1].Split('[')[0];
        }
    }
}
