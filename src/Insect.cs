using UnityEngine;

/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class Insect : MonoBehaviour
{

	// Use this for initialization
	void Awake () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
