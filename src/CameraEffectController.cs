/*
 * Scene singleton that starts and stops camera effects by name. Awake registers each GameObject in
 * effectContainer under its name, together with its ICameraEffect component. AddCameraEffect looks
 * an effect up, refuses to start it while another effect of the same class is active, and
 * otherwise hands it the target camera transform. The remove methods call OnRemoveEffect.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraEffectController : MonoBehaviour {

    /// <summary>
    /// AddCameraEffect matches on GameObject names, so these strings only resolve if an
    /// effectContainer entry carries exactly that name.
    /// </summary>
    public const string SmallShake = "SmallShake";
    public const string AttackZoom = "AttackZoom";

    public Transform targetCamera;
    public GameObject[] effectContainer;

    private Camera mainCamera;

    private Dictionary<string, ICameraEffect> effectNameDictionary;
    private Dictionary<Type, ICameraEffect> effectTypeDictionary;

    private static CameraEffectController instance;

    public Camera MainCamera
    {
        get
        {
            if (mainCamera == null)
            {
                mainCamera = targetCamera.GetComponent<Camera>();
            }
            return mainCamera;
        }
    }

    public static CameraEffectController Instance
    {
        get
        {
            if (!instance)
            {
                // Falls back to a scene search when Awake has not yet set the field or OnDisable
                // has cleared it.
                instance = FindObjectOfType(typeof(CameraEffectController)) as CameraEffectController;

                if (!instance)
                {
                    Debug.Log("Can not find CameraEffectController instance");
                }
            }

            return instance;
        }
    }

	void Awake () {

        instance = this;
        effectTypeDictionary = new Dictionary<Type, ICameraEffect>();
        effectNameDictionary = new Dictionary<string, ICameraEffect>();

        foreach (var effectGo in effectContainer)
        {
            var effect = effectGo.GetComponent<ICameraEffect>();
            // Dictionary.Add throws on a duplicate key, so each effect object needs a unique name.
            effectNameDictionary.Add(effectGo.name, effect);
        }
	}

    void OnDisable()
    {
        instance = null;
    }

    public void AddCameraEffect(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        ICameraEffect effect = null;

        if (!effectNameDictionary.TryGetValue(name, out effect))
        {
            return;
        }

        var type = effect.GetType();

		// Effects are grouped by class, so two shake objects of the same class cannot run at once;
		// a second request is dropped, not queued.
		if (effectTypeDictionary.ContainsKey(type) && effectTypeDictionary[type].IsEffectActive) {
			return;
		}

        effect.OnAddEffect(targetCamera);

        if (effectTypeDictionary.ContainsKey(type))
        {
            effectTypeDictionary[type] = effect;
        }
        else
        {
            effectTypeDictionary.Add(type, effect);
        }
    }

    public void RemoveCameraEffect(string name)
    {
        ICameraEffect effect = null;

        if (!effectNameDictionary.TryGetValue(name, out effect))
        {
            return;
        }

		effect.OnRemoveEffect();
    }

    public void ReleaseAllEffect()
    {
        foreach (var kv in effectNameDictionary)
        {
            if (kv.Value.IsEffectActive)
            {
                kv.Value.OnRemoveEffect();
            }
        }
    }
}
