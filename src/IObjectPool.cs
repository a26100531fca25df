using UnityEngine;

/// <summary>
/// A pool that takes back the instances it handed out.
/// </summary>
public interface IObjectPool
{
    void SetFreeObject(GameObject instance);
}
