using System;

namespace Gravity
{
    /// <summary>
    /// Marks a message class whose Serialize/Deserialize and change notification follow the
    /// generated pattern.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class MessageCodeGenerationAttribute : Attribute
    {
        public MessageCodeGenerationAttribute(bool serialize, bool notify)
        {
        }
    }

    /// <summary>
    /// The type a field is sent as when it differs from the field's own type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MessagePropertyTypeAttribute : Attribute
    {
        public MessagePropertyTypeAttribute(Type type)
        {
        }
    }
}
