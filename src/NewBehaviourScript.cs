/*
 * Moves this object along the iTween path named "path", with speed as the duration.
 */
using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
	public float speed;
	// Use this for initialization
	void Start () {
		iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath("path"), "time", speed));
	}
}
