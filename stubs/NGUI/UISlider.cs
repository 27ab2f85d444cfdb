// Stand-in for NGUI 2's UISlider: holds the slider's value (0 to 1).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[field: SerializeField] public float sliderValue { get; set; } = 1f;
}
