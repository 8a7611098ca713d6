// Stand-in for UnityEngine.Events: UnityAction, UnityEvent and UnityEvent<T0> with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		internal List<Delegate> mListeners = new List<Delegate>();

		public void RemoveAllListeners() { mListeners.Clear(); }

		// Each listener runs in the order added; an exception is printed and the rest still run.
		internal void InvokeAll(object[] args)
		{
			foreach(Delegate d in mListeners.ToArray())
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch(System.Reflection.TargetInvocationException ex)
				{
					Engine.LogException(ex.InnerException ?? ex);
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }

		public void AddListener(UnityAction call) { mListeners.Add(call); }

		public void RemoveListener(UnityAction call) { mListeners.Remove(call); }

		public void Invoke() { InvokeAll(null); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { mListeners.Add(call); }

		public void RemoveListener(UnityAction<T0> call) { mListeners.Remove(call); }

		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
	}
}
