/// <summary>
/// A component of a pooled instance: told when it is handed out, and given the pool to go back to.
/// </summary>
public interface IPooledObject
{
    IObjectPool Pool { get; set; }

    void InitInstance();
}
