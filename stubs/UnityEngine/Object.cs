// Stand-in for UnityEngine.Object, Component, Behaviour and MonoBehaviour: fake-null, lookups, lifecycle flags, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal string mName = "";
		[NonSerialized] internal bool mDestroyed;

		public string name
		{
			get { return GetNameImpl(); }
			set { SetNameImpl(value); }
		}

		internal virtual string GetNameImpl() { return mName; }
		internal virtual void SetNameImpl(string value) { mName = value; }

		static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		// By reference, so destroyed objects stay apart as dictionary keys; a destroyed one equals null.
		public override bool Equals(object other)
		{
			if(other == null)
				return mDestroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if((object)go == null && target is Component)
				go = ((Component)target).gameObject;
			if(go == null)
				return;
			Transform root = go.transform;
			while(root.mParent != null)
				root = root.mParent;
			root.gameObject.mDontDestroyOnLoad = true;
		}

		/// <summary>
		/// Only components are searched, so GameObjects, assets and other Object types are never
		/// found, unlike Unity, which searches every loaded object of type T.
		/// </summary>
		public static T FindObjectOfType<T>()
		{
			foreach(Component c in Engine.Components())
				if(c is T && !c.mDestroyed && c.mGameObject.activeInHierarchy)
					return (T)(object)c;
			return default(T);
		}

		public static T[] FindObjectsOfType<T>() { return FindObjectsOfType<T>(false); }

		public static T[] FindObjectsOfType<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			foreach(Component c in Engine.Components())
				if(c is T && !c.mDestroyed && (includeInactive || c.mGameObject.activeInHierarchy))
					result.Add((T)(object)c);
			return result.ToArray();
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, position, rotation); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, null); }

		public static T Instantiate<T>(T original, Vector3 position) where T : Object { return (T)Cloner.Instantiate(original, position, null); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, position, rotation); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject mGameObject;
		[NonSerialized] internal bool mAwoken;
		[NonSerialized] internal bool mDestroying;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }

		internal override string GetNameImpl() { return mGameObject != null ? mGameObject.name : mName; }
		internal override void SetNameImpl(string value) { if(mGameObject != null) mGameObject.name = value; else mName = value; }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		[NonSerialized] internal bool mRunning;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if(mEnabled == value)
					return;
				mEnabled = value;
				Engine.Refresh(this);
			}
		}

		public bool isActiveAndEnabled { get { return mEnabled && !mDestroying && mGameObject != null && mGameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool mStarted;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}
}
