// Stand-in for NGUI's UIInput: holds the text typed into the field.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[field: SerializeField] public string text { get; set; } = "";
}
