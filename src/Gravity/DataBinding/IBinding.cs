namespace Gravity.DataBinding
{
    /// <summary>
    /// A link from a source path ("SourceName.Property") to a target.
    /// </summary>
    public interface IBinding
    {
        string Path { get; }

        /// <summary>
        /// Reads the path from the named source and hands the value to the target.
        /// </summary>
        void UpdateTarget(object source);
    }
}
