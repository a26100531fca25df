namespace Gravity.DataBinding
{
    /// <summary>
    /// Holds bindings and keeps them up to date with their sources.
    /// </summary>
    public interface IDataContext
    {
        void AddBinding(IBinding binding);

        void RemoveBinding(IBinding binding);
    }
}
