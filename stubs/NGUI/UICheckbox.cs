// Stand-in for NGUI 2's UICheckbox: holds whether it is checked.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	[field: SerializeField] public bool isChecked { get; set; }
}
