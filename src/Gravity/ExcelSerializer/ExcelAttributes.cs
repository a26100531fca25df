using System;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// The column title of a field in the data tables.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DisplayNameAttribute : Attribute
    {
        public DisplayNameAttribute(string name)
        {
        }
    }

    /// <summary>
    /// A note shown with a field's column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class CommentAttribute : Attribute
    {
        public CommentAttribute(string comment)
        {
        }
    }

    /// <summary>
    /// The enum's values are not checked against the table's cells.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class IgnoreEnumValidationAttribute : Attribute
    {
    }
}
