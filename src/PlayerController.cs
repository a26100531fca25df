/*
 * Drives the player character's model, animation and shadow. StartGame saves the shadow's
 * transform and loads the selected character's model with the aim arrow and shadow under it, then
 * a frame later resets the animator and plays Move. Each frame, Update hides the arrow during
 * attack-tagged states on layer 1 and fades the shadow by anchor height. The public methods play
 * attack and fail animations, effects and offsets on the loaded model.
 */
using Gravity.Chicken;
using Gravity.DataBinding;
using System.Collections;
using UnityEngine;

public class PlayerController : BindableMonoBehaviour
{
    public GameObject aimArrow;
    public Transform shadow; 
    public SpriteRenderer shadowSprite;
    /// <summary>
    /// Anchor heights mapped to curve positions 0 (x) and 1 (y); heights outside this range are
    /// clamped.
    /// </summary>
    public Vector2 heightRange;
    public AnimationCurve alphaCurve;

    public int playerLayer = 10;
    /// <summary>
    /// Model's local position at load; ApplyModelOffset adds each offset to this value, so offsets
    /// replace one another rather than stack.
    /// </summary>
    private Vector3 originalOffset;
    private bool inAttackAnimation;
    private GameObject currentModel;
    private string currentAssetName;
    private CustomConfig currentConfig;
    private CharacterItemData itemData;
    private float previousHeight;

    private Vector3 shadowPosition;
    private Vector3 shadowScale;
    private Quaternion shadowRotation;

    private Animator animator;
    private static readonly int AttackTag = Animator.StringToHash("Attack");
    private static PlayerController instance;

    public static PlayerController Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(PlayerController)) as PlayerController;
                if (!instance)
                {
                    Debug.Log("Can not find PlayerController instance");
                }
            }
            return instance;
        }
    }

    private void Update()
    {
        // Nothing to animate before the first model is loaded.
        if (animator == null)
        {
            return;
        }

        var state = animator.GetCurrentAnimatorStateInfo(1);
        // Each transition into or out of an attack-tagged state toggles the aim arrow once.
        if (!inAttackAnimation && state.tagHash == AttackTag)
        {
            inAttackAnimation = true;
            aimArrow.SetActive(false);
        }

        if (inAttackAnimation && state.tagHash != AttackTag)
        {
            inAttackAnimation = false;
            aimArrow.SetActive(true);
        }

        UpdateShadow();
    }

    private void UpdateShadow()
    {
        if (currentModel == null)
        {
            return;
        }

        var height = currentConfig.shadowAnchor.localPosition.y;
        // Updates only when the anchor moved by at least 0.01 since the last update.
        if (Mathf.Abs(height - previousHeight) < 0.01f)
        {
            return;
        }
        previousHeight = height;

        // With heightRange (0, 2) and height 0.5 the ratio is 0.25, and alpha becomes alphaCurve
        // evaluated at 0.25.
        float ratio = (height - heightRange.x) / (heightRange.y - heightRange.x);
        ratio = Mathf.Clamp01(ratio);
        var color = shadowSprite.color;
        color.a = alphaCurve.Evaluate(ratio);
        shadowSprite.color = color;
    }

    private void OnDisable()
    {
        instance = null;
    }

    private void ResetAnimator()
    {
        // Layer 0 is left alone; every higher layer restarts in its Null state at time 0.
        for (int i = 1; i < animator.layerCount; i++)
        {
            animator.Play("Null", i, 0.0f);
        }
    }

    private void LoadModel()
    {
        var name = PlayerCharacter.Instance.CurrentCharacter;
        if (string.IsNullOrEmpty(name))
        {
            name = "Chicken_A";
        }

        itemData = GameDataSet.Instance.GetCharacterData(name);
        var assetName = itemData.AvatarAsset;
        // Reselecting the same asset keeps the existing model, animator and config untouched.
        if (assetName == currentAssetName)
        {
            return;
        }

        if (currentModel != null)
        {
            // The arrow and shadow are children of the old model, so they are moved back under
            // this object before Destroy removes the model and its children.
            aimArrow.transform.SetParent(transform, true);
            shadow.SetParent(transform, true);
            Destroy(currentModel);
        }
        var asset = Resources.Load<GameObject>("Character/" + assetName);
        currentModel = Instantiate(asset, transform);
        currentModel.transform.localScale = Vector3.one;
        currentModel.transform.localPosition = new Vector3(0, -5.3f, 0);
        // The model is always placed at (0, -5.3, 0), turned -140 degrees about Y, at unit scale.
        currentModel.transform.localRotation = Quaternion.Euler(0, -140, 0);

        aimArrow.transform.SetParent(currentModel.transform, true);
        animator = currentModel.GetComponent<Animator>();

        Renderer[] renderList = currentModel.GetComponentsInChildren<Renderer>();
        foreach(var r in renderList)
        {
            r.gameObject.layer = playerLayer;
        }

        currentConfig = currentModel.GetComponent<CustomConfig>();
        shadow.SetParent(currentModel.transform, true);
        // The shadow gets back the local transform saved in StartGame, now relative to the new
        // model.
        shadow.localScale = shadowScale;
        shadow.localPosition = shadowPosition;
        shadow.localRotation = shadowRotation;
    }

    public IEnumerator StartGame()
    {
        if (instance == null)
        {
            instance = this;
        }

        // Taken before LoadModel re-parents the shadow; LoadModel reapplies these values under the
        // new model.
        shadowPosition = shadow.localPosition;
        shadowRotation = shadow.localRotation;
        shadowScale = shadow.localScale;

        LoadModel();

        originalOffset = animator.transform.localPosition;
        yield return null;
        ResetAnimator();
        animator.Play("Move", 0, 0.0f);
    }

    public void Revive()
    {
        inAttackAnimation = false;
        aimArrow.SetActive(true);
        ResetAnimator();
        animator.Play("Move", 0, 0.0f);
    }

    public bool IsShooter()
    {
        // Gun characters skip the layer 1 swing in Attack and AttackFly but still get the shoot
        // effect and the attack sound.
        return itemData.WeaponType == WeaponType.Gun;
    }

    public void Attack()
    {
        if (itemData.WeaponType != WeaponType.Gun)
        {
            animator.Play("ATK", 1, 0.0f);
        }
        ParticleHelper.PlayFx(currentConfig.shootFx);
        GameAudioManager.Instance.PlaySingleAudio(currentConfig.attackAudio);
    }

    public void AttackFly()
    {
        if (itemData.WeaponType != WeaponType.Gun)
        {
            animator.Play("ATK2", 1, 0.0f);
        }
        ParticleHelper.PlayFx(currentConfig.shootFx);
        GameAudioManager.Instance.PlaySingleAudio(currentConfig.attackAudio);
    }

    public void Fail()
    {
        animator.Play("ATK_Fail", 2, 0.0f);
    }

    public void FlyFail()
    {
        animator.Play("Jump_Fail", 2, 0.0f);
    }

    public void ApplyModelOffset(Vector3 offset)
    {
        // The animator sits on the model root, so with the load position (0, -5.3, 0) and offset
        // (0, 1, 0) the model ends at (0, -4.3, 0).
        animator.transform.localPosition = originalOffset + offset;
    }

    public void EmitShadow(bool emit)
    {
    }
}
