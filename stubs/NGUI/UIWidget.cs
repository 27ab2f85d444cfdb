// Stand-in for NGUI's UIWidget, the base of labels and sprites: holds the widget's alpha; nothing is rendered.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[field: SerializeField] public float alpha { get; set; } = 1f;

	// Sizes the widget to its texture in NGUI; there are no textures here.
	public virtual void MakePixelPerfect() { }
}
