using Data;
using UnityEngine;

namespace BE
{
	/// <summary>
	/// Draws win lines with a pool of PSLineEffect particle lines, built on first use under this
	/// object. Points come in world space and are laid out in this object's local space.
	/// </summary>
	public class SimpleLineRenderer : MonoBehaviour
	{
		public GameObject mLineEffectPrefab;
		// At least the machine's line count, so every winning line can show at once.
		public int mPoolSize = 25;
		public float mGrowTime = 0.3f;
		public float mEndingTime = 0.3f;

		private PSLineEffect[] mPool = null;
		private int mNextIndex = 0;

		private void CheckPool()
		{
			if (mPool != null)
				return;

			mPool = new PSLineEffect[mPoolSize];
			for (int i = 0; i < mPool.Length; ++i)
			{
				mPool[i] = PSLineEffect.Build(mLineEffectPrefab, i, gameObject);
			}
		}

		/// <summary>
		/// Starts one line through the given points; it grows in mGrowTime and lives for life
		/// seconds unless HideAll ends it first.
		/// </summary>
		public void DrawLine(Vector3[] worldPoints, Color color, float life, bool isMultiple)
		{
			CheckPool();

			Vector2[] track = new Vector2[worldPoints.Length];
			for (int i = 0; i < worldPoints.Length; ++i)
			{
				Vector3 local = transform.InverseTransformPoint(worldPoints[i]);
				track[i] = new Vector2(local.x, local.y);
			}

			mPool[mNextIndex].AcceptTrack(track, mGrowTime, color, life, isMultiple);
			mNextIndex = (mNextIndex + 1) % mPool.Length;
		}

		/// <summary>
		/// Lets every growing or held line scatter and fade within mEndingTime.
		/// </summary>
		public void HideAll()
		{
			if (mPool == null)
				return;

			foreach (var effect in mPool)
			{
				effect.InterruptEffectWithEnding(mEndingTime);
			}
		}
	}
}
