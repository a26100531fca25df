using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the game's message boxes by name. An open box shows its args until it is
/// closed; the button the player presses goes to its resultCallback.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
    public class MessageBoxArgs
    {
        public string titleText;
        public string messageText;
        public string yesText;
        public Action<MessageBoxResult> resultCallback;
    }

    public static MessageBoxManager Instance { get; private set; }

    private readonly Dictionary<string, MessageBoxArgs> openBoxes = new Dictionary<string, MessageBoxArgs>();

    /// <summary>The open boxes by name, as they are shown.</summary>
    public IDictionary<string, MessageBoxArgs> OpenBoxes
    {
        get { return this.openBoxes; }
    }

    void Awake()
    {
        Instance = this;
    }

    public void Open(string name, MessageBoxArgs args)
    {
        this.openBoxes[name] = args;
    }

    /// <summary>
    /// Closes the box of that name.
    /// </summary>
    public void Close(string name, bool immediately)
    {
        this.openBoxes.Remove(name);
    }
}
