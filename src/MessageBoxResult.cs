/// <summary>
/// The button of a message box that the player pressed.
/// </summary>
public enum MessageBoxResult
{
    Yes,
}
