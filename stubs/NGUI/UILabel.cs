// Stand-in for NGUI's UILabel: holds the label's text; nothing is rendered.
using UnityEngine;

public class UILabel : UIWidget
{
	[field: SerializeField] public string text { get; set; } = "";
}
