/*
 * Turns the scale animator off on click and back on when disabled.
 */
using UnityEngine;

public class ClickAnimScale : MonoBehaviour
{

	public Animator animator_Scale;

	public void ClickScale()
	{
		animator_Scale.enabled = false;
	}

	void OnDisable ()
	{
		animator_Scale.enabled = true ;
	}
}
