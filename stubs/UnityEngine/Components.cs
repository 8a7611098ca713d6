// Stand-in for UnityEngine's built-in components and assets (camera, canvas, animator, renderers, materials, textures, sprites, screen, quality): they only hold their state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
	}

	public sealed class Canvas : Behaviour
	{
	}

	public sealed class Animator : Behaviour
	{
	}

	// A 2D collider; Engine.Frame sends OnTriggerEnter2D when one that is no trigger comes to overlap a trigger.
	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
	}

	public class Renderer : Component
	{
		public int sortingOrder { get; set; }
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		internal Dictionary<string, object> mProperties = new Dictionary<string, object>();

		public Material() { }

		public Material(Material source)
		{
			if((object)source == null)
				return;
			mName = source.mName;
			renderQueue = source.renderQueue;
			mProperties = new Dictionary<string, object>(source.mProperties);
		}

		public int renderQueue { get; set; }

		// Every property is taken to exist, as on the game's own shaders.
		public bool HasProperty(string name) { return true; }

		public void SetColor(string name, Color value) { mProperties[name] = value; }

		public void SetFloat(string name, float value) { mProperties[name] = value; }
	}

	public class Texture : Object
	{
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
	}

	public sealed class Texture2D : Texture
	{
		TextureFormat mFormat;

		/// <summary>
		/// Width, height and the mip-chain flag are ignored here, and ReadPixels and Apply do
		/// nothing, whereas in Unity they size the texture, copy screen pixels into it and upload
		/// them.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { mFormat = format; }

		public TextureFormat format { get { return mFormat; } }

		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }
	}

	public sealed class Sprite : Object
	{
	}

	public sealed class Screen
	{
		/// <summary>
		/// A fixed 1920 by 1080 here, whereas Unity reports the current screen or window size.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	public sealed class QualitySettings
	{
		public static int masterTextureLimit { get; set; }
		public static int vSyncCount { get; set; } = 1;

		internal static void Reset()
		{
			masterTextureLimit = 0;
			vSyncCount = 1;
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4,
	}

	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;

		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
