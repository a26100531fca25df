/*
 * Shows a panel with an in-animation when a bound string equals targetInfo. When the value changes
 * to anything else it plays an out-animation and hides the panel outDuration real seconds later.
 */
using System.Collections;
using UnityEngine;
using Gravity.DataBinding;

[Binder]
public class FadeInoutBinder : MonoBehaviour
{
    public string path;

    public Animator animator;

    public string targetInfo;

    public float outDuration;

    public string inAnimation;
    public string outAnimation;

    private IBinding binding;
    private IDataContext dataContext;

    private bool playing = false;

    public string IsEnabled
    {
        set
        {
            if (targetInfo == value && playing == false)
            {
                animator.gameObject.SetActive(true); 
                animator.Play(inAnimation);
                // Update(0) applies the in-animation's first pose at once rather than on the next
                // animator update.
                animator.Update(0);
                playing = true;
            }
            else
            {
                // A non-matching value while hidden does nothing. A matching value while shown or
                // fading out also does nothing.
                if (!playing || targetInfo == value)
                    return;

                animator.Play(outAnimation);
                StartCoroutine(DelayDisable());
            }
                
        }
    }
    // Use this for initialization
    void Start()
    {
        animator.gameObject.SetActive(false);
        CreateBinding();
    }

    void OnDestroy()
    {
        BindingUtility.RemoveBinding(binding, dataContext);
    }

    private void CreateBinding()
    {
        binding = new Binding(path, this, "IsEnabled");
        BindingUtility.AddBinding(binding, transform, out dataContext);
    }

    private IEnumerator DelayDisable()
    {
        // Realtime waiting lets the hide finish while the time scale is 0.
        yield return new WaitForSecondsRealtime(outDuration);
        animator.gameObject.SetActive(false);
        playing = false;
    }
}
