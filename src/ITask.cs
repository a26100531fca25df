/// <summary>
/// A step of the game's start. StartTask begins it; Progress goes from 0 to 1 and IsDone turns true
/// when it is finished.
/// </summary>
public interface ITask
{
    float Progress { get; }

    bool IsDone { get; }

    void StartTask();
}
