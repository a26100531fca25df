using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Marks a component that binds itself to a source path.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BinderAttribute : Attribute
    {
    }
}
