/*
 * Opens the "splash" ad through WBServiceProvider when the component starts; CloseSplash closes it
 * under the same name.
 */
using UnityEngine;
using Gravity;
using Gravity.Platform.Android;

public class SplashAdController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		OpenSplash();
    }
	
	void OnDestroy () {
	}

	void OpenSplash() {
		var service = WBServiceProvider.Instance;
		service.OpenAds("splash");
	}

	void CloseSplash() {
		var service = WBServiceProvider.Instance;
		service.CloseAds("splash");
	}
}
