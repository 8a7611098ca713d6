/*
 * Applies the inspector-set sort_Order to this object's MeshRenderer once, at Start.
 */
using UnityEngine;

public class LayerID : MonoBehaviour {
	public int sort_Order;
	
    void Start()
    {
        GetComponent<MeshRenderer>().sortingOrder = sort_Order;
    }
}
