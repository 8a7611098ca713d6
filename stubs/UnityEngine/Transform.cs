// Stand-in for UnityEngine.Transform and RectTransform: parent, children and local position, rotation and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] internal Transform mParent;
		[NonSerialized] internal List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 localEulerAngles { get { return mLocalRotation.eulerAngles; } set { mLocalRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		/// <summary>
		/// Internal here; in Unity lossyScale is a public read-only property.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = mLocalRotation * Vector3.Scale(mLocalScale, position) + mLocalPosition;
			return mParent == null ? v : mParent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = mParent == null ? position : mParent.InverseTransformPoint(position);
			v = Quaternion.Inverse(mLocalRotation) * (v - mLocalPosition);
			return new Vector3(Div(v.x, mLocalScale.x), Div(v.y, mLocalScale.y), Div(v.z, mLocalScale.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach(string part in n.Split('/'))
			{
				Transform next = null;
				foreach(Transform child in t.mChildren)
					if(child.name == part)
					{
						next = child;
						break;
					}
				if(next == null)
					return null;
				t = next;
			}
			return t;
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if((object)parent == (object)mParent)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = mGameObject.activeInHierarchy;
			if(mParent != null)
				mParent.mChildren.Remove(this);
			mParent = parent;
			if(parent != null)
				parent.mChildren.Add(this);
			if(worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				mLocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if(was != mGameObject.activeInHierarchy)
				Engine.Propagate(mGameObject, !was);
		}
	}

	public sealed class RectTransform : Transform
	{
		internal Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 mSizeDelta = new Vector2(100f, 100f);

		public Vector2 anchorMin { get { return mAnchorMin; } set { mAnchorMin = value; } }
		public Vector2 anchorMax { get { return mAnchorMax; } set { mAnchorMax = value; } }
		public Vector2 sizeDelta { get { return mSizeDelta; } set { mSizeDelta = value; } }
		/// <summary>
		/// Here it is just the local position, while Unity measures it from the anchors' reference
		/// point.
		/// </summary>
		public Vector3 anchoredPosition3D { get { return mLocalPosition; } set { mLocalPosition = value; } }
	}
}
