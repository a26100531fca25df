namespace Gravity.DataBinding
{
    /// <summary>
    /// What a bound button runs when it is pressed.
    /// </summary>
    public interface ICommand
    {
        bool CanExecute();

        void Execute();
    }
}
