// Stand-in for NGUI's NGUITools: the object helpers the game calls (children, parents, active state).
using UnityEngine;

static public class NGUITools
{
	static public bool GetActive(Behaviour mb)
	{
		return mb && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	static public bool GetActive(GameObject go)
	{
		return go && go.activeInHierarchy;
	}

	// A new empty child, on the parent's layer.
	static public GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// A copy of the prefab, as a child of the parent.
	static public GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	static public T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		return go.GetComponentInParent<T>();
	}

	static public T FindInParents<T>(Transform trans) where T : Component
	{
		if (trans == null) return null;
		return trans.GetComponentInParent<T>();
	}
}
