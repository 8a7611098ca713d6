using UnityEngine;

/// <summary>
/// Slow decorative spin, with fractional turns spread over 20 seconds.
/// </summary>
public class RotateSample: MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.RotateBy( gameObject, new UnityEngine.Vector3(.6f, 1f, 1.2f), 20f );

	}
}
