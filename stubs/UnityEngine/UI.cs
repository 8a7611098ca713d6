// Stand-in for UnityEngine.UI (uGUI): Graphic, Text, Image, RawImage, Button, ScrollRect and VertexHelper hold their state and draw nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		static Material msDefaultMaterial;

		internal Color mColor = Color.white;
		internal Material mMaterial;

		public virtual Color color { get { return mColor; } set { mColor = value; } }

		// Without its own material a graphic uses the shared default one, as in Unity.
		public virtual Material material
		{
			get
			{
				if((object)mMaterial != null)
					return mMaterial;
				if((object)msDefaultMaterial == null)
					msDefaultMaterial = new Material { name = "Default UI Material" };
				return msDefaultMaterial;
			}
			set { mMaterial = value; }
		}

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		/// <summary>
		/// Only clears here; Unity's base version fills the helper with a quad covering the rect.
		/// </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		internal string mText = "";

		public virtual string text { get { return mText; } set { mText = value ?? ""; } }

		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent mOnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }
	}

	public class GraphicRaycaster : MonoBehaviour
	{
	}

	public class ScrollRect : MonoBehaviour
	{
		/// <summary>
		/// Only stored here; Unity also moves the content to match.
		/// </summary>
		public Vector2 normalizedPosition { get; set; }
	}

	public class VertexHelper
	{
		List<UIVertex> mVerts = new List<UIVertex>();
		List<int> mIndices = new List<int>();

		public void Clear()
		{
			mVerts.Clear();
			mIndices.Clear();
		}

		public void AddVert(UIVertex v) { mVerts.Add(v); }

		public void AddTriangle(int idx0, int idx1, int idx2)
		{
			mIndices.Add(idx0);
			mIndices.Add(idx1);
			mIndices.Add(idx2);
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach(int i in mIndices)
				stream.Add(mVerts[i]);
		}
	}
}
