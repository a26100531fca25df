using System;
using System.Reflection;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Sets a property of the target to the value found at the path; the value is converted to the
    /// property's type (text, number or enum).
    /// </summary>
    public class Binding : IBinding
    {
        private readonly object target;
        private readonly PropertyInfo targetProperty;

        public Binding(string path, object target, string targetProperty)
        {
            Path = path;
            this.target = target;
            this.targetProperty = target.GetType().GetProperty(targetProperty);
        }

        public string Path { get; private set; }

        public void UpdateTarget(object source)
        {
            var dot = Path.IndexOf('.');
            var value = dot < 0 ? source : BindingUtility.GetValue(source, Path.Substring(dot + 1));
            targetProperty.SetValue(target, Convert(value, targetProperty.PropertyType), null);
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type);
        }
    }
}
