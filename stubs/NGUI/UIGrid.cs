// Stand-in for NGUI's UIGrid: keeps its children as the grid's items; laying them out is not simulated.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for(int i = 0; i < transform.childCount; ++i)
			list.Add(transform.GetChild(i));
		return list;
	}

	public void AddChild(Transform trans)
	{
		trans.SetParent(transform, false);
	}

	public bool RemoveChild(Transform t)
	{
		if(t == null || t.parent != transform)
			return false;
		t.SetParent(null, false);
		return true;
	}
}
