using UnityEngine;

/// <summary>
/// Counts the game time that passes while Update is called each frame.
/// </summary>
public struct Timer
{
    private float elapsed;

    public float Duration { get; set; }

    public float Elapsed
    {
        get { return elapsed; }
    }

    public void Update()
    {
        elapsed += Time.deltaTime;
    }

    public bool Exceed(float time)
    {
        return elapsed >= time;
    }
}
