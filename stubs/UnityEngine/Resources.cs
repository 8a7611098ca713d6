// Stand-in for UnityEngine.Resources: loads from the registry that Player.AddResource fills.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Resources
	{
		internal static Dictionary<string, Object> msRegistry = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object asset;
			msRegistry.TryGetValue(path, out asset);
			return asset;
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static ResourceRequest LoadAsync(string path) { return new ResourceRequest(Load(path)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }

		/// <summary>
		/// Does nothing here, while Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null); }
	}
}
