/*
 * Invokes inspector-assigned UnityEvents each time this component is enabled or disabled, so other
 * objects can react to this object being activated or deactivated.
 */
using UnityEngine;
using UnityEngine.Events;

public class EnableDisableEvents : MonoBehaviour 
{
	[Space(10)]
	public UnityEvent mOnEnableEvent = new UnityEvent();
	[Space(10)]
	public UnityEvent mOnDisableEvent = new UnityEvent();

	#region MonoBehaviour
	void OnDisable()
	{
		if (mOnDisableEvent != null)
			mOnDisableEvent.Invoke();
	}
	void OnEnable()
	{
		if (mOnEnableEvent != null)
			mOnEnableEvent.Invoke();
	}
	#endregion
}
