using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where the game's server files are (cdnUrl) and the config downloaded from there. Until a config
/// is downloaded, currentConfig holds the defaults: no patch server.
/// </summary>
public class MasterServer : MonoBehaviour
{
    [Serializable]
    public class Config
    {
        public bool enablePatchServer;
        public List<int> patchVersions = new List<int>();
    }

    public static MasterServer Instance { get; private set; }

    public string cdnUrl;
    public Config currentConfig = new Config();

    void Awake()
    {
        Instance = this;
    }
}
