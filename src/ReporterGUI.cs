/*
 * Forwards Unity's OnGUI calls to the Reporter component on the same GameObject.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {

	private Reporter reporter;

	void Awake()
	{
		this.reporter = gameObject.GetComponent<Reporter>();
	}

	void OnGUI()
	{
		this.reporter.OnGUIDraw();
	}
}
