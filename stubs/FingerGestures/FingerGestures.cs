// Stand-in for FingerGestures 2.x: its static gesture events. There is no touch device, so the host
// (the example or a test) raises a gesture with the Raise* methods.
using UnityEngine;

public abstract class FingerGestures : MonoBehaviour
{
	public delegate void TapEventHandler(Vector2 fingerPos);
	public delegate void DragBeginEventHandler(Vector2 fingerPos, Vector2 startPos);
	public delegate void DragMoveEventHandler(Vector2 fingerPos, Vector2 delta);
	public delegate void DragEndEventHandler(Vector2 fingerPos);
	public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
	public delegate void RotationBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
	public delegate void RotationMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta);
	public delegate void RotationEndEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle);

	public static event TapEventHandler OnTap;
	public static event TapEventHandler OnDoubleTap;
	public static event DragBeginEventHandler OnDragBegin;
	public static event DragMoveEventHandler OnDragMove;
	public static event DragEndEventHandler OnDragEnd;
	public static event PinchEventHandler OnPinchBegin;
	public static event PinchMoveEventHandler OnPinchMove;
	public static event PinchEventHandler OnPinchEnd;
	public static event RotationBeginEventHandler OnRotationBegin;
	public static event RotationMoveEventHandler OnRotationMove;
	public static event RotationEndEventHandler OnRotationEnd;

	// Host hooks: play the device's part.
	public static void RaiseTap(Vector2 fingerPos) { if (OnTap != null) OnTap(fingerPos); }
	public static void RaiseDoubleTap(Vector2 fingerPos) { if (OnDoubleTap != null) OnDoubleTap(fingerPos); }
	public static void RaiseDragBegin(Vector2 fingerPos, Vector2 startPos) { if (OnDragBegin != null) OnDragBegin(fingerPos, startPos); }
	public static void RaiseDragMove(Vector2 fingerPos, Vector2 delta) { if (OnDragMove != null) OnDragMove(fingerPos, delta); }
	public static void RaiseDragEnd(Vector2 fingerPos) { if (OnDragEnd != null) OnDragEnd(fingerPos); }
	public static void RaisePinchBegin(Vector2 fingerPos1, Vector2 fingerPos2) { if (OnPinchBegin != null) OnPinchBegin(fingerPos1, fingerPos2); }
	public static void RaisePinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta) { if (OnPinchMove != null) OnPinchMove(fingerPos1, fingerPos2, delta); }
	public static void RaisePinchEnd(Vector2 fingerPos1, Vector2 fingerPos2) { if (OnPinchEnd != null) OnPinchEnd(fingerPos1, fingerPos2); }
	public static void RaiseRotationBegin(Vector2 fingerPos1, Vector2 fingerPos2) { if (OnRotationBegin != null) OnRotationBegin(fingerPos1, fingerPos2); }
	public static void RaiseRotationMove(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta) { if (OnRotationMove != null) OnRotationMove(fingerPos1, fingerPos2, rotationAngleDelta); }
	public static void RaiseRotationEnd(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle) { if (OnRotationEnd != null) OnRotationEnd(fingerPos1, fingerPos2, totalRotationAngle); }
}
