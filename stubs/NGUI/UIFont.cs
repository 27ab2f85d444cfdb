// Stand-in for NGUI's UIFont: a reference font holding the font it is swapped to; no glyphs.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[field: SerializeField] public UIFont replacement { get; set; }
}
