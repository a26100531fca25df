/*
 * Shows a character prefab under this transform and keeps its model, animation and locked look in
 * step with data-bound values. Bindings made in Start push values into the AssetName,
 * AnimationName and IsLocked setters. AssetName only marks the model dirty; Update then starts an
 * async Resources load that swaps in the new instance. Both other setters store their value even
 * when no model exists, so the loaded model picks up the last lock state and the last selected
 * animation. Every played animation also hands the model's Animator to the IAnimatorController
 * components on the controllers objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;
using Gravity.Chicken;
public class CharacterModelBinder : MonoBehaviour
{
    /// <summary>
    /// Prefix joined to every bound asset name; for example "Hero" loads "Character/Hero" from
    /// Resources.
    /// </summary>
    public string baseAssetPath = "Character/";
    public string path;
    public string animationPath;
    public string blackPath;
    public Material blackMaterial;

    /// <summary>
    /// One playable state: the Animator state name, the layer it plays on, and whether the model's
    /// weapon object is shown while it plays.
    /// </summary>
    [Serializable]
    public class AnimationConfig
    {
        public string animationName;
        public bool needWeapon;
        public int animationLayer;
    }

    public AnimationConfig defaultAnimation;
    /// <summary>
    /// When non-empty, one entry is picked at random each time the default is played, and
    /// defaultAnimation is then not used.
    /// </summary>
    public AnimationConfig[] randomDefault;
    /// <summary>
    /// Searched by animationName when a named animation is selected, so a selected name is expected
    /// to match an entry here.
    /// </summary>
    public List<AnimationConfig> preconfigAnimation;

    public GameObject[] controllers;

    private GameObject currentModel;

    private List<IBinding> binding;
    private IDataContext dataContext;

    private string assetPath;

    /// <summary>
    /// Set by AssetName and cleared in Update, so several name changes within one frame lead to a
    /// single load of the last one.
    /// </summary>
    private bool dirty = false;

    /// <summary>
    /// Last value given to AnimationName, kept while no model exists so the next loaded model
    /// starts with it.
    /// </summary>
    private string selectAnimation;

    private bool isLocked;

    public bool IsLocked
    {
        set
        {
            isLocked = value;
            // The value is kept even without a model; DoChangeModel applies it to the next
            // instance.
            if (currentModel == null)
                return;

            var config = currentModel.GetComponent<CustomConfig>();
            ChangeMaterial(isLocked, config);
        }
    }

    public string AssetName
    {
        set
        {
            // An empty name removes the shown model without scheduling a load; assetPath and dirty
            // keep their values.
            if (string.IsNullOrEmpty(value))
            {
                if (currentModel != null)
                    Destroy(currentModel);

                return;
            }

            assetPath = baseAssetPath + value;

            dirty = true;
        }
    }

    public string AnimationName
    {
        set
        {
            // Repeating the current name does nothing, so the running animation is not restarted.
            if (selectAnimation == value)
                return;

            selectAnimation = value;

            if (currentModel == null)
                return;

            // Clearing the selection falls back to a random randomDefault entry, or
            // defaultAnimation when that array is empty.
            if (string.IsNullOrEmpty(value))
            {
                PlayDefaultAnimation();
                return;
            }

            var animator = currentModel.GetComponent<Animator>();
            var config = currentModel.GetComponent<CustomConfig>();
            var animationConfig = preconfigAnimation.Find(x => x.animationName == value);
            // Plays from normalized time 0 on the configured layer, restarting the state even if
            // it was already playing.
            animator.Play(animationConfig.animationName, animationConfig.animationLayer, 0.0f);
            if (config.weapon != null)
                config.weapon.SetActive(animationConfig.needWeapon);
        }
    }

    private List<IAnimatorController> animatorController;

    void Start()
    {
        // Collects one IAnimatorController from each controllers object; PlayDefaultAnimation
        // later gives each the current model's Animator.
        animatorController = new List<IAnimatorController>();
        foreach (var controller in controllers)
        {
            animatorController.Add(controller.GetComponent<IAnimatorController>());
        }
        CreateBinding();
    }

    void OnDestroy()
    {
        BindingUtility.RemoveBinding(binding, dataContext);
    }

    private void OnEnable()
    {
        // Unity calls OnEnable before Start the first time, when no model exists yet, so that call
        // returns at once; later re-enables replay the stored selection.
        if (currentModel == null)
            return;

        if (string.IsNullOrEmpty(selectAnimation))
        {
            PlayDefaultAnimation();
            return;
        }

        var animator = currentModel.GetComponent<Animator>();
        var config = currentModel.GetComponent<CustomConfig>();
        var animationConfig = preconfigAnimation.Find(x => x.animationName == selectAnimation);
        animator.Play(animationConfig.animationName, animationConfig.animationLayer, 0.0f);
        if (config.weapon != null)
            config.weapon.SetActive(animationConfig.needWeapon);
    }

    void Update()
    {
        if (dirty == false)
            return;

        dirty = false;

        // Uses the assetPath current at this frame. A later change sets dirty again, stops a load
        // still running and starts another, so a stale model cannot replace the newer one.
        StopAllCoroutines();
        StartCoroutine(DoChangeModel(assetPath));
    }

    private void CreateBinding()
    {
        binding = new List<IBinding>();
        // Each Binding ties a data path to one setter of this component by property name.
        binding.Add(new Binding(path, this, "AssetName"));

        if (!string.IsNullOrEmpty(animationPath))
        {
            binding.Add(new Binding(animationPath, this, "AnimationName"));
        }


        // IsLocked is bound only when both blackPath and blackMaterial are set, since
        // ChangeMaterial does nothing without blackMaterial.
        if (!string.IsNullOrEmpty(blackPath) && blackMaterial != null)
        {
            binding.Add(new Binding(blackPath, this, "IsLocked"));
        }

        // dataContext is kept so OnDestroy can remove these bindings from the same context.
        BindingUtility.AddBinding(binding, transform, out dataContext);
    }
    IEnumerator DoChangeModel(string assetPath)
    {
        var request = Resources.LoadAsync<GameObject>(assetPath);
        yield return request;

        // The old model stays visible until the load finishes and is destroyed only once the new
        // asset is ready.
        if (currentModel != null)
            Destroy(currentModel);

        var prefab = request.asset as GameObject;
        // The instance is parented here and its local transform reset, so it sits at the binder's
        // origin with unit scale whatever the prefab's own values.
        currentModel = Instantiate(prefab, transform);
        currentModel.transform.localScale = Vector3.one;
        currentModel.transform.localPosition = Vector3.zero;
        currentModel.transform.localRotation = Quaternion.identity;

        var customConfig = currentModel.GetComponent<CustomConfig>();
        // The first SkinnedMeshRenderer's shared material and the weapon's are captured before
        // any swap, so unlocking can restore them.
        customConfig.originalMaterial = currentModel.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial;
        if (blackMaterial != null && customConfig.weapon != null)
            customConfig.originalWeaponMaterial = customConfig.weapon.GetComponent<Renderer>().sharedMaterial;
        ChangeMaterial(isLocked, customConfig);
        // The animation starts one frame after instantiation; passing true lets a stored selection
        // win over the default.
        yield return null;

        PlayDefaultAnimation(true);
    }

    private void PlayDefaultAnimation(bool loadSelectAnimation = false)
    {
        var config = currentModel.GetComponent<CustomConfig>();
        var animator = currentModel.GetComponent<Animator>();

        // Every play first rebinds the controllers to this model's Animator, so they act on the
        // current instance.
        foreach (var controller in animatorController)
        {
            controller.SetAnimator(animator);
        }

        // Choice order: a stored selection when loadSelectAnimation is true; otherwise a random
        // randomDefault entry if any; otherwise defaultAnimation. With three randomDefault entries
        // Random.Range(0, 3) returns 0, 1 or 2.
        var selectedAnimation = defaultAnimation;
        if (loadSelectAnimation && !string.IsNullOrEmpty(selectAnimation))
        {
            selectedAnimation = preconfigAnimation.Find(x => x.animationName == selectAnimation);
        }
        else if (randomDefault.Length > 0)
        {
            var index = UnityEngine.Random.Range(0, randomDefault.Length);
            selectedAnimation = randomDefault[index];
        }
        animator.Play(selectedAnimation.animationName, selectedAnimation.animationLayer, 0.0f);
        if (config.weapon != null)
            config.weapon.SetActive(selectedAnimation.needWeapon);
    }

    private void ChangeMaterial(bool black, CustomConfig customConfig)
    {
        if (blackMaterial == null)
            return;

        // The first SkinnedMeshRenderer in the children is the one whose material DoChangeModel
        // recorded as originalMaterial.
        Renderer meshRenderer = currentModel.GetComponentInChildren<SkinnedMeshRenderer>();
        if (black)
        {
            meshRenderer.sharedMaterial = blackMaterial;
        }
        else
        {
            meshRenderer.sharedMaterial = customConfig.originalMaterial;
        }

        // A model without a weapon ends the swap after the body.
        if (customConfig.weapon == null)
            return;

        meshRenderer = customConfig.weapon.GetComponent<Renderer>();
        if(black)
        {
            meshRenderer.sharedMaterial = blackMaterial;
        }
        else
        {
            meshRenderer.sharedMaterial = customConfig.originalWeaponMaterial;
        }
    }
}
