using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Stack of screens. Each screen and panel is a child object named after its state; only the
/// screen on top of the stack and the open panels are active.
/// </summary>
public class ScreenManagerEx : MonoBehaviour
{
    private static ScreenManagerEx instance;

    private readonly List<GameObject> stack = new List<GameObject>();
    private readonly List<GameObject> panels = new List<GameObject>();

    public static ScreenManagerEx Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ScreenManagerEx)) as ScreenManagerEx;
                if (!instance)
                    Debug.Log("Can not find ScreenManagerEx instance");
            }
            return instance;
        }
    }

    /// <summary>
    /// The screen on top of the stack, or null before the first one is pushed.
    /// </summary>
    public GameObject CurrentState
    {
        get { return stack.Count > 0 ? stack[stack.Count - 1] : null; }
    }

    /// <summary>
    /// The stack from the bottom up.
    /// </summary>
    public IEnumerable<GameObject> States
    {
        get { return stack; }
    }

    public IEnumerable<GameObject> Panels
    {
        get { return panels; }
    }

    void Awake()
    {
        instance = this;
        foreach (Transform child in transform)
            child.gameObject.SetActive(false);
    }

    public void PushState(string stateName)
    {
        var screen = FindScreen(stateName);
        if (screen == null)
            return;

        if (CurrentState != null)
            CurrentState.SetActive(false);
        stack.Add(screen);
        screen.SetActive(true);
    }

    /// <summary>
    /// Goes back to the screen below; the last screen stays.
    /// </summary>
    public void PopState()
    {
        if (stack.Count < 2)
            return;

        CurrentState.SetActive(false);
        stack.RemoveAt(stack.Count - 1);
        CurrentState.SetActive(true);
    }

    /// <summary>
    /// Forgets the screens below the current one, so going back cannot return to them.
    /// </summary>
    public void ClearScreenStack()
    {
        if (stack.Count > 1)
            stack.RemoveRange(0, stack.Count - 1);
    }

    /// <summary>
    /// Replaces the whole stack with the given screens, the last one on top.
    /// </summary>
    public void MiniGameJumpState(params string[] stateNames)
    {
        if (CurrentState != null)
            CurrentState.SetActive(false);
        stack.Clear();
        foreach (var stateName in stateNames)
            PushState(stateName);
    }

    public void OpenPanel(string panelName)
    {
        var panel = FindScreen(panelName);
        if (panel == null || panels.Contains(panel))
            return;

        panels.Add(panel);
        panel.SetActive(true);
    }

    public void ClosePanel(string panelName)
    {
        var panel = panels.FirstOrDefault(p => p.name == panelName);
        if (panel == null)
            return;

        panels.Remove(panel);
        panel.SetActive(false);
    }

    private GameObject FindScreen(string screenName)
    {
        var screen = transform.Find(screenName);
        if (screen == null)
        {
            Debug.LogErrorFormat("Screen {0} not found", screenName);
            return null;
        }
        return screen.gameObject;
    }
}
