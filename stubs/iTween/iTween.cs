// Stand-in for the iTween plug-in (MoveTo along a path, RotateBy, Hash) and iTweenPath (named node lists).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3[] mPath;
	Vector3 mRotateAmount;
	Quaternion mStartRotation;
	float mTime;
	float mElapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for(int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Moves the target's position along "path" (Vector3[]) or to "position" (Vector3) in "time" seconds.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3[] path = args["path"] as Vector3[];
		if(path == null && args["position"] is Vector3)
			path = new Vector3[] { target.transform.position, (Vector3)args["position"] };
		if(path == null || path.Length == 0)
			return;
		iTween tween = target.AddComponent<iTween>();
		tween.mPath = path;
		tween.mTime = args["time"] != null ? System.Convert.ToSingle(args["time"]) : 1f;
	}

	/// <summary>
	/// Turns the target by amount in whole turns (1 = 360 degrees) per axis over time seconds.
	/// </summary>
	public static void RotateBy(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.mRotateAmount = amount * 360f;
		tween.mStartRotation = target.transform.localRotation;
		tween.mTime = time;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		float t = mTime > 0f ? Mathf.Clamp01(mElapsed / mTime) : 1f;

		if(mPath != null)
			transform.position = PointOnPath(t);
		else
			transform.localRotation = mStartRotation * Quaternion.Euler(mRotateAmount * t);

		if(t >= 1f)
			Destroy(this);
	}

	/// <summary>
	/// The point at fraction t of the polyline's length.
	/// </summary>
	Vector3 PointOnPath(float t)
	{
		if(mPath.Length == 1)
			return mPath[0];
		float total = 0f;
		for(int i = 1; i < mPath.Length; ++i)
			total += Distance(mPath[i - 1], mPath[i]);
		float left = total * t;
		for(int i = 1; i < mPath.Length; ++i)
		{
			float segment = Distance(mPath[i - 1], mPath[i]);
			if(left <= segment && segment > 0f)
				return mPath[i - 1] + (mPath[i] - mPath[i - 1]) * (left / segment);
			left -= segment;
		}
		return mPath[mPath.Length - 1];
	}

	static float Distance(Vector3 a, Vector3 b)
	{
		Vector3 d = b - a;
		return Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
	}
}

/// <summary>
/// A named list of nodes; GetPath finds an active one by name.
/// </summary>
public class iTweenPath : MonoBehaviour
{
	static List<iTweenPath> msPaths = new List<iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable() { msPaths.Add(this); }

	void OnDisable() { msPaths.Remove(this); }

	public static Vector3[] GetPath(string requestedName)
	{
		foreach(iTweenPath path in msPaths)
			if(path != null && path.pathName == requestedName)
				return path.nodes.ToArray();
		return null;
	}
}
