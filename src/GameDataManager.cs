/*
 * Keeps one GameObject alive across scene loads, found or created by GetInstance. It holds the
 * next scene name, sets up the bag and player character singletons, and clears them when
 * destroyed.
 */
using UnityEngine;

public class GameDataManager : MonoBehaviour
{
    public string NextSceneName { get; set; }
    private static GameDataManager instance;

    public static GameDataManager GetInstance()
    {
        if (instance == null)
        {
            // A manager already placed in a scene is reused here without running Init.
            instance = FindObjectOfType<GameDataManager>();
            if (instance == null)
            {
                GameObject gameObject = new GameObject("GameDataManager");
                instance = gameObject.AddComponent<GameDataManager>();
                instance.Init();//只走一次Init
            }
        }
        return instance;
    }

    void Awake()
    {
        // Survives scene changes, so OnDestroy and Cleaner run when this object itself is
        // destroyed, not at each scene switch.
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnDestroy()
    {
        Cleaner();
    }

    void Init()
    {
        BagManager.Instance.CreateInstance();
        PlayerCharacter.Instance.InitInstance();
    }
    void Cleaner()
    {
        BagManager.Instance.ClearInstance();
        PlayerCharacter.Instance.ClearInstance();
    }
}
