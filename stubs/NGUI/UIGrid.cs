// Stand-in for NGUI's UIGrid: lays out its active children in a row of fixed-size cells, sorted by name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	const float CellWidth = 200f;

	public bool repositionNow;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.GetChildCount(); i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) children.Add(child);
		}
		// OrderBy is stable: children of the same name keep their order.
		int cell = 0;
		foreach (Transform child in children.OrderBy(c => c.name, System.StringComparer.Ordinal))
		{
			child.localPosition = new Vector3(cell * CellWidth, 0f, child.localPosition.z);
			cell++;
		}
	}
}
