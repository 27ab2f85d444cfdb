// Stand-in for NGUI's UISprite: holds the name of the atlas sprite it shows; nothing is rendered.
using UnityEngine;

public class UISprite : UIWidget
{
	[field: SerializeField] public string spriteName { get; set; }
}
