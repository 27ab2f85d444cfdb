// Stand-in for NGUI's UIAtlas: a reference atlas holding the atlas it is swapped to; no textures.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[field: SerializeField] public UIAtlas replacement { get; set; }
}
