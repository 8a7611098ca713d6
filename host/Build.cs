// Helpers for building scenes in code: objects, components, widgets, placeholder art and the pointer wiring a scene's event triggers would hold.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class Build
	{
		/// <summary>
		/// Pointer down / up handlers by object (what an EventTrigger holds in a scene); the host's
		/// press and release commands call them.
		/// </summary>
		public static readonly Dictionary<GameObject, Action> PointerDown = new Dictionary<GameObject, Action>();
		public static readonly Dictionary<GameObject, Action> PointerUp = new Dictionary<GameObject, Action>();

		static readonly List<GameObject> msRoots = new List<GameObject>();
		static readonly List<GameObject> msEarlyRoots = new List<GameObject>();

		public static void Clear()
		{
			PointerDown.Clear();
			PointerUp.Clear();
			msRoots.Clear();
			msEarlyRoots.Clear();
		}

		/// <summary>
		/// A scene root. It stays inactive while the scene is built, so no Awake runs before its
		/// fields are filled; Activate then wakes the roots in the order they were made, the early
		/// ones (those that other Awakes look up with FindObjectOfType) first.
		/// </summary>
		public static GameObject Root(string name, bool early = false)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			(early ? msEarlyRoots : msRoots).Add(go);
			return go;
		}

		public static void Activate()
		{
			var order = new List<GameObject>(msEarlyRoots);
			order.AddRange(msRoots);
			msEarlyRoots.Clear();
			msRoots.Clear();
			foreach (var go in order)
				go.SetActive(true);
		}

		/// <summary>
		/// A child object; the parent is set before any component is added.
		/// </summary>
		public static GameObject Go(string name, GameObject parent, bool active = true)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			if (!active)
				go.SetActive(false);
			return go;
		}

		public static T Comp<T>(string name, GameObject parent, bool active = true) where T : Component
		{
			return Go(name, parent, active).AddComponent<T>();
		}

		public static RectTransform Rect(string name, GameObject parent, bool active = true)
		{
			return Comp<RectTransform>(name, parent, active);
		}

		public static Text Text(string name, GameObject parent, string text = "", bool active = true)
		{
			var t = Comp<Text>(name, parent, active);
			t.text = text;
			return t;
		}

		public static Image Image(string name, GameObject parent, bool active = true)
		{
			var image = Comp<Image>(name, parent, active);
			image.sprite = Sprite(name);
			return image;
		}

		public static Button Button(string name, GameObject parent, Action onClick = null, bool active = true)
		{
			var go = Go(name, parent, active);
			go.AddComponent<Image>().sprite = Sprite(name);
			var button = go.AddComponent<Button>();
			if (onClick != null)
				button.onClick.AddListener(() => onClick());
			return button;
		}

		/// <summary>
		/// A uGUI canvas with its raycaster: the buttons under it take taps while the raycaster is
		/// enabled (InputFilter turns it off to block input).
		/// </summary>
		public static Canvas Canvas(string name, GameObject parent, bool active = true)
		{
			var go = Go(name, parent, active);
			var canvas = go.AddComponent<Canvas>();
			go.AddComponent<GraphicRaycaster>();
			return canvas;
		}

		public static UILabel Label(string name, GameObject parent, string text = "", bool active = true)
		{
			var label = Comp<UILabel>(name, parent, active);
			label.text = text;
			return label;
		}

		public static UIButton NButton(string name, GameObject parent, Action onClick = null, bool active = true)
		{
			var go = Go(name, parent, active);
			go.AddComponent<UISprite>();
			var button = go.AddComponent<UIButton>();
			if (onClick != null)
				EventDelegate.Add(button.onClick, () => onClick());
			return button;
		}

		public static void OnPointer(GameObject go, Action down, Action up)
		{
			PointerDown[go] = down;
			PointerUp[go] = up;
		}

		public static ParticleSystem Particles(string name, GameObject parent, bool active = true)
		{
			return Comp<ParticleSystem>(name, parent, active);
		}

		public static AudioSource Audio(string name, GameObject parent, bool active = true)
		{
			return Comp<AudioSource>(name, parent, active);
		}

		// Blank placeholder art and sound, named after what they stand for.
		public static Sprite Sprite(string name)
		{
			return new Sprite { name = name };
		}

		public static Texture2D Texture(string name)
		{
			return new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
		}

		public static AudioClip Clip(string name, float length = 1f)
		{
			return new AudioClip { name = name, length = length };
		}

		public static GameObject[] Gos(string prefix, GameObject parent, int count, bool active = true)
		{
			var result = new GameObject[count];
			for (int i = 0; i < count; ++i)
				result[i] = Go(prefix + i, parent, active);
			return result;
		}
	}
}
