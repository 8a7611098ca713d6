// Stand-in for UnityEngine.GameObject: a node of the object tree with an active flag and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal bool mActiveSelf = true;
		internal bool mDontDestroyOnLoad;
		internal bool mDestroying;
		internal int mLayer;
		internal Transform mTransform;
		internal List<Component> mComponents = new List<Component>();

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			mName = name;
			Engine.Register(this);
			mTransform = new Transform();
			Attach(mTransform);
		}

		internal GameObject(string name, bool rectTransform)
		{
			mName = name;
			Engine.Register(this);
			mTransform = rectTransform ? new RectTransform() : new Transform();
			Attach(mTransform);
		}

		internal void Attach(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.Register(c);
		}

		public Transform transform { get { return mTransform; } }

		/// <summary>
		/// Any int is stored as the layer here, whereas Unity accepts only layers 0 to 31 and logs
		/// an error for any other value.
		/// </summary>
		public int layer { get { return mLayer; } set { mLayer = value; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for(Transform t = mTransform; t != null; t = t.mParent)
					if(!t.mGameObject.mActiveSelf || t.mGameObject.mDestroying || t.mGameObject.mDestroyed)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if(mActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if(was != activeInHierarchy)
				Engine.Propagate(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if(typeof(Transform).IsAssignableFrom(type))
			{
				if(type == typeof(RectTransform))
					return EnsureRectTransform();
				return mTransform;
			}
			if(typeof(UI.Graphic).IsAssignableFrom(type) || typeof(UI.Selectable).IsAssignableFrom(type) || typeof(UI.ScrollRect).IsAssignableFrom(type)
				|| typeof(UI.GraphicRaycaster).IsAssignableFrom(type) || type == typeof(Canvas))
				EnsureRectTransform();
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		internal RectTransform EnsureRectTransform()
		{
			RectTransform rt = mTransform as RectTransform;
			if(rt != null)
				return rt;
			rt = new RectTransform();
			Transform old = mTransform;
			rt.mGameObject = this;
			rt.mParent = old.mParent;
			rt.mChildren = old.mChildren;
			rt.mLocalPosition = old.mLocalPosition;
			rt.mLocalRotation = old.mLocalRotation;
			rt.mLocalScale = old.mLocalScale;
			foreach(Transform child in rt.mChildren)
				child.mParent = rt;
			if(old.mParent != null)
				old.mParent.mChildren[old.mParent.mChildren.IndexOf(old)] = rt;
			mComponents[mComponents.IndexOf(old)] = rt;
			mTransform = rt;
			Engine.Replace(old, rt);
			old.mDestroyed = true;
			return rt;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in mComponents)
				if(c is T)
					return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if(!includeInactive && !activeInHierarchy)
				return default(T);
			foreach(Component c in mComponents)
				if(c is T)
					return (T)(object)c;
			foreach(Transform child in mTransform.mChildren.ToArray())
			{
				if(!includeInactive && !child.mGameObject.mActiveSelf)
					continue;
				T found = child.mGameObject.GetComponentInChildren<T>(includeInactive);
				if(found != null)
					return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			if(includeInactive || activeInHierarchy)
				Collect(this, includeInactive, result);
			return result.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
		{
			foreach(Component c in go.mComponents)
				if(c is T)
					result.Add((T)(object)c);
			foreach(Transform child in go.mTransform.mChildren)
				if(includeInactive || child.mGameObject.mActiveSelf)
					Collect(child.mGameObject, includeInactive, result);
		}
	}
}
