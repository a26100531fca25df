// Stand-in for the Unity engine's UnityEngine.SceneManagement namespace: the game names the
// namespace but calls nothing in it; there is one scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
