// Stand-in for NGUI 2's UIDraggablePanel (scroll view): nothing scrolls here, so there is no position to reset.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition() { }
}
