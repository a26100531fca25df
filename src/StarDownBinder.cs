/*
 * Binds an integer star count from the data context and plays a drop-in animation for that many
 * stars. The binding writes StarCount, which only marks the binder dirty; the next Update restarts
 * the animation, so several writes in one frame play it once. The animation hides every star,
 * waits delayTime, then shows and plays each star in turn, timeSpan apart.
 */
using System.Collections;
using Gravity.DataBinding;
using UnityEngine;


[Gravity.DataBinding.Binder]
public class StarDownBinder : MonoBehaviour
{
    public string path;

    public GameObject[] stars;
    public Animator[] starsAnimator;

    public float delayTime;
    public float timeSpan;

    private IBinding binding;
    private IDataContext dataContext;

    public int StarCount
    {
        set
        {
            this.starCount = value;
            this.markDirty = true;
        }
    }

    private int starCount;
    private bool markDirty;

    void Start()
    {
        this.CreateBinding();
    }

    void OnDestroy()
    {
        // Removes the binding and data context that CreateBinding stored.
        BindingUtility.RemoveBinding(this.binding, this.dataContext);
    }

    void Update()
    {
        if (!this.markDirty)
            return;

        this.markDirty = false;
        // Stops any animation still running, so a new count always starts from hidden stars.
        StopAllCoroutines();
        StartCoroutine(DoStarDown());
    }

    private void CreateBinding()
    {
        this.binding = new Binding(this.path, this, "StarCount");
        BindingUtility.AddBinding(this.binding, this.transform, out this.dataContext);
    }

    private IEnumerator DoStarDown()
    {
        foreach (var star in stars)
        {
            star.SetActive(false);
        }
        // Real-time waits ignore Time.timeScale, so the animation also plays while the game is
        // paused.
        yield return new WaitForSecondsRealtime(this.delayTime);
        // starCount must not exceed the length of stars or starsAnimator, which are indexed
        // together.
        for (int i = 0; i < this.starCount; i++)
        {
            stars[i].SetActive(true);
            // Plays the "Down" state on layer 0 from its start.
            starsAnimator[i].Play("Down", 0, 0);
            yield return new WaitForSecondsRealtime(this.timeSpan);
        }
    }
}
