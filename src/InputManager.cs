/*
 * Turns touch gestures into camera control and game actions for a level. Start finds the pivot and
 * camera, runs a synthetic 45-degree rotation to set the starting view and pan bounds, records
 * that pose, then subscribes to gesture and joker events. Rotation and pinch handlers share
 * m_inputstate so the two gestures can overlap. A drag sets MOVING, and Update then pans the
 * camera each frame from the last drag delta, clamped to the bounds. Taps and double taps raycast
 * into the scene and route the hit by layer and tag to the player manager, and Unload removes the
 * static subscriptions before destroying the component.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {

	private InputState m_inputstate;
	private Camera m_levelcam;

	private Vector3 m_pivot;
	private Vector3 m_camstart;

	private float m_camrotated;
	private Quaternion m_camrotatestart;

	private Vector2 m_movement;

	private float m_xmax;
	private float m_zmax;

	/// <summary>
	/// These starting values are replaced by CalculateX and CalculateZ during Start.
	/// </summary>
	private float m_xmin = -20f;
	private float m_zmin = -20f;

	/// <summary>
	/// Derived from the field of view, it is 0.8 at 33.4 and 1.0 at 10, so the pan bounds widen
	/// when zoomed in.
	/// </summary>
	private float m_camfactor;

	/// <summary>
	/// Counts finished rotations; the synthetic rotation in Start also increments it when the level
	/// is not paused.
	/// </summary>
	private int m_rotatecounter;

	private void Start () {
		m_rotatecounter = 0;
		m_pivot = GameObject.Find ("CamPivot").transform.position;
		m_levelcam = GameObject.Find ("CamPivot").GetComponentInChildren<Camera> ();
		CalculateCamfactor ();
		m_camrotated = 0;
		// Rotates the camera 45 degrees about the pivot, sets m_camrotated to 45 and clamps it
		// into the bounds; this must run before the pose is stored below, so that ResetCamera
		// restores this rotated view.
		OnRotationBegin (Vector2.zero, Vector2.zero);
		OnRotationMove (Vector2.zero, Vector2.zero, 45);
		OnRotationEnd (Vector2.zero, Vector2.zero, 45);
		m_camstart = m_levelcam.transform.localPosition;
		m_camrotatestart = m_levelcam.transform.localRotation;
		RegisterGestures ();
		PlayerManager.OnJokerEventStarted += OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped += OnJokerEventStopped;
	}

	public void Unload() {
		PlayerManager.OnJokerEventStarted -= OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped -= OnJokerEventStopped;
		UnregisterGestures ();
		Destroy (this);
	}

	private void OnJokerEventStarted() {
		UnregisterGestures ();
		// Fixed joker view; gestures are already unregistered, so input cannot move it until the
		// event stops.
		m_levelcam.transform.localPosition = new Vector3 (2.5f, -18.5f, 9);
		m_levelcam.transform.localRotation = Quaternion.Euler (new Vector3 (13, 220, 0));
	}

	private void OnJokerEventStopped() {
		// The pose is restored before gestures resume, so no gesture acts on the joker view.
		ResetCamera ();
		RegisterGestures ();
	}

	private void RegisterGestures() {
		FingerGestures.OnRotationBegin += OnRotationBegin;
		FingerGestures.OnRotationMove += OnRotationMove;
		FingerGestures.OnRotationEnd += OnRotationEnd;
		FingerGestures.OnPinchBegin += OnPinchBegin;
		FingerGestures.OnPinchMove += OnPinchMove;
		FingerGestures.OnPinchEnd += OnPinchEnd;
		FingerGestures.OnDoubleTap += OnDoubleClick;
		FingerGestures.OnDragBegin += OnDragBegin;
		FingerGestures.OnDragMove += OnDragMove;
		FingerGestures.OnDragEnd += OnDragEnd;
		FingerGestures.OnTap += OnClick;
	}

	private void UnregisterGestures() {
		FingerGestures.OnRotationBegin -= OnRotationBegin;
		FingerGestures.OnRotationMove -= OnRotationMove;
		FingerGestures.OnRotationEnd -= OnRotationEnd;
		FingerGestures.OnPinchBegin -= OnPinchBegin;
		FingerGestures.OnPinchMove -= OnPinchMove;
		FingerGestures.OnPinchEnd -= OnPinchEnd;
		FingerGestures.OnDoubleTap -= OnDoubleClick;
		FingerGestures.OnDragBegin -= OnDragBegin;
		FingerGestures.OnDragMove -= OnDragMove;
		FingerGestures.OnDragEnd -= OnDragEnd;
		FingerGestures.OnTap -= OnClick;
	}

	private void OnRotationBegin (Vector2 f0, Vector2 f1) {
		if (m_inputstate == InputState.PINCHING) {
			m_inputstate = InputState.PINCH_AND_ROTATE;
		} else {
			m_inputstate = InputState.ROTATING;
		}
	}

	private void OnRotationMove (Vector2 f0, Vector2 f1, float delta) {
		if (!GlobalManager.GetLevel.IsPaused) {
			m_levelcam.transform.RotateAround (m_pivot, Vector3.up, delta);
		}
	}

	private void OnRotationEnd (Vector2 f0, Vector2 f1, float totaldelta) {
		if (!GlobalManager.GetLevel.IsPaused) {
			m_camrotated += totaldelta;
			if (m_inputstate == InputState.ROTATING) {
				m_inputstate = InputState.NONE;
			} else if (m_inputstate == InputState.PINCH_AND_ROTATE) {
				m_inputstate = InputState.PINCHING;
			}
			// Folds the accumulated angle into 0 to 360, e.g. -30 gives -30 % 360 = -30, then 330,
			// and 405 gives 45; an exact -360 gives 360, which the last range in CalculateX and
			// CalculateZ still accepts.
			float rest = m_camrotated < 0 ? 360 + m_camrotated % 360 : (m_camrotated) % 360;
			CalculateX (rest);
			CalculateZ (rest);
			AdjustCamera ();
			// The reset tutorial only appears from the second counted rotation onward, and only
			// while the pinch tutorial status is set.
			if (GlobalManager.GetTutorial.GetTutorialStatus (TutorialType.TUT_ZOOM_PINCH) && m_rotatecounter >= 1) {
				GlobalManager.GetTutorial.ShowTutorial (TutorialType.TUT_CAMERA_RESET);
			}
			m_rotatecounter ++;
		}
	}

	private void OnPinchBegin (Vector2 f0, Vector2 f1) {
		if (m_inputstate == InputState.ROTATING) {
			m_inputstate = InputState.PINCH_AND_ROTATE;
		} else {
			m_inputstate = InputState.PINCHING;
		}
	}

	private void OnPinchMove (Vector2 f0, Vector2 f1, float delta) {
		if (!GlobalManager.GetLevel.IsPaused) {
			// Field of view drops by delta / 10, clamped to 10 to 33.4, e.g. 33.4 with delta 50
			// gives 28.4.
			m_levelcam.fieldOfView = Mathf.Clamp (m_levelcam.fieldOfView - delta / 10, 10, 33.4f);
		}
	}

	private void OnPinchEnd (Vector2 f0, Vector2 f1) {
		if (m_inputstate == InputState.PINCHING) {
			m_inputstate = InputState.NONE;
		} else if (m_inputstate == InputState.PINCH_AND_ROTATE) {
			m_inputstate = InputState.ROTATING;
		}
		// Only the factor is updated here; m_xmin and the other bounds stay the same until the
		// next rotation end or ResetCamera.
		CalculateCamfactor ();
		GlobalManager.GetTutorial.ShowTutorial (TutorialType.TUT_CAMERA_RESET);
	}

	private void OnDoubleClick (Vector2 f0) {
		RaycastHit hit;
		Ray screenRay = m_levelcam.ScreenPointToRay (f0);
		// Inverting the mask makes the ray hit every layer except 2, 5 and 14 (Unity's built-in
		// Ignore Raycast and UI are 2 and 5), up to 100 units.
		int targetMask = 1 <<2 | 1 << 5 | 1 << 14;
		targetMask = ~targetMask;
		if	(Physics.Raycast (screenRay, out hit, 100, targetMask)) {
			HitTarget target = EvaluateTarget(hit);
			if (target == HitTarget.PLAYER) {
				Player player = hit.collider.gameObject.GetComponent<Player> ();
				GlobalManager.GetLevel.Players.OnPlayerDoubleClicked(player);
			}
		}
	}

    private void OnDragBegin(Vector2 f0, Vector2 f1)
    {
        RaycastHit hit;
        Ray screenRay = m_levelcam.ScreenPointToRay(f0);
        // This ray has no layer mask; a drag only starts panning if the first hit is not on layer
        // 15.
        if (Physics.Raycast(screenRay, out hit, 100) && hit.collider.gameObject.layer != 15)
        {
            m_inputstate = InputState.MOVING;
        }
    }

    private void OnDragMove(Vector2 f0, Vector2 delta)
    {
        if (m_inputstate == InputState.MOVING)
        {
            // Update reads this latest delta every frame while the state stays MOVING.
            m_movement = delta;
        }
    }

    private void OnDragEnd(Vector2 f0)
    {
        // Any drag end clears the state, even if a pinch or rotation was being tracked.
        m_inputstate = InputState.NONE;
    }

	private void OnClick (Vector2 f0) {
		RaycastHit hit;
		Ray screenRay = m_levelcam.ScreenPointToRay (f0);
		int targetMask = 1 << 2 | 1 << 5 | 1 << 14;
		targetMask = ~targetMask;
		if (Physics.Raycast (screenRay, out hit, 100, targetMask)) {
			HitTarget target = EvaluateTarget (hit);
			switch (target) {
			case(HitTarget.LEVELEXTRA):
				LevelExtra extra = hit.collider.gameObject.GetComponent<LevelExtra>();
				EvaluateLevelExtra(extra);
				break;
			case(HitTarget.PLAYER):
					GlobalManager.GetLevel.Players.PlayerClicked(hit.collider.GetComponent<Player>());
				break;
			case(HitTarget.TARGET):
				GlobalManager.GetLevel.Players.TargetClicked(hit.collider.GetComponent<Target>());
				break;
			case(HitTarget.SPECIALBAG):
				GlobalManager.GetLevel.Players.SpecialBagHit();                
				break;
			default:
				break;
			}
		}
	}

	public void ResetCamera () {
		m_inputstate = InputState.NONE;
		m_levelcam.transform.localRotation = m_camrotatestart;
		m_levelcam.transform.localPosition = m_camstart;
		// 45 matches the synthetic rotation in Start, so the bounds fit the stored pose.
		m_camrotated = 45f;
		m_levelcam.fieldOfView = 33.4f;
		CalculateCamfactor ();
		CalculateX (m_camrotated);
		CalculateZ (m_camrotated);
	}

	private void AdjustCamera () {
		// Besides clamping x and z, this also sets local y to 0.
		m_levelcam.transform.localPosition = new Vector3 (Mathf.Clamp (m_levelcam.transform.localPosition.x, m_xmin, m_xmax), 0, Mathf.Clamp (m_levelcam.transform.localPosition.z, m_zmin, m_zmax));
	}

	private void EvaluateLevelExtra (LevelExtra extra) {
		if (extra != null) {
			switch (extra.Type) {
			case LevelExtra.Extra.PIANO:
				GlobalManager.GetLevel.Players.PianoHit ();
				break;
			case LevelExtra.Extra.DUTY:
				GlobalManager.GetLevel.Players.GoToDuty (extra.gameObject.GetComponent<Exit> ());
				break;
			case LevelExtra.Extra.CART:
				GlobalManager.GetLevel.Players.CartStationHit (extra.transform.position);
				break;
			case LevelExtra.Extra.BIN:
				GlobalManager.GetLevel.Players.BinHit (extra.transform.position);
				break;
			case LevelExtra.Extra.TOILET:
				GlobalManager.GetLevel.Players.ToiletHit (extra);
				break;
			case LevelExtra.Extra.INFOSTATION:
				GlobalManager.GetLevel.Players.InfoHit (extra);
				break;
			case LevelExtra.Extra.DRIVER:
				GlobalManager.GetLevel.Players.DriverHit (extra);
				break;
			case LevelExtra.Extra.WATER:
				GlobalManager.GetLevel.Players.WaterHit (extra);
				break;
			case LevelExtra.Extra.VIOLINIST:
				GlobalManager.GetLevel.Players.ViolinHit (extra);
				break;
			case LevelExtra.Extra.WALKABLE_BELT:
				GlobalManager.GetLevel.Players.BeltHit (extra);
				break;
			case LevelExtra.Extra.AQUARIUM:
				GlobalManager.GetLevel.Players.AquariumHit (extra);
				break;
			default:
				break;
			}
		}
	}

	private HitTarget EvaluateTarget (RaycastHit hit) {
		// Layer 15 wins over any tag.
		if (hit.collider.gameObject.layer == 15) {
			return HitTarget.NONE;
		} else if (hit.collider.tag == "Player" || hit.collider.tag == "SelectedPlayer") {
			return HitTarget.PLAYER;
		} else if (hit.collider.tag == "LevelExtra") {
			return HitTarget.LEVELEXTRA;
		} else if (hit.collider.tag == "Target") {
			return HitTarget.TARGET;
		} else if (hit.collider.tag == "Specialbag") {
			return HitTarget.SPECIALBAG;
		}
		return HitTarget.NONE;
	}

	private void CalculateCamfactor () {
		// Linear in field of view: 33.4 gives 0.8 and 10 gives 1.0.
		m_camfactor = -0.008547f * m_levelcam.fieldOfView + 1.08547f;
	}

	private void CalculateX (float rest) {
		if (rest <= 90) {
			m_xmin = -25 * m_camfactor;
		} else if (rest > 90 && rest <= 180) {
			// 180 is handled apart because the formula below would divide 90 by zero.
			if (rest == 180) {
				m_xmin = 5 * m_camfactor;
			} else {
				// Scales from -15 at 90 toward 0 at 180, e.g. rest 135: 90 / 45 = 2, -15 / 2 =
				// -7.5, times the factor.
				m_xmin = -15 / (90 / (180 - rest)) * m_camfactor;
			}
		} else if (rest > 180 && rest<= 270) {
			m_xmin = 5 * m_camfactor;
		} else if (rest > 270 && rest <= 360) {
			// e.g. rest 315: 90 - 45 = 45, 90 / 45 = 2, giving -12.5 times the factor; rest 360
			// gives -25.
			m_xmin = -25 / (90 / (90 - (360 - rest))) * m_camfactor;
		}
		// The window is always 15 wide and is not scaled by the factor.
		m_xmax = m_xmin + 15;
	}

	private void CalculateZ (float rest) {
		if (rest <= 90) {
			// 90 is handled apart because 90 - rest would be zero in the divisor.
			if (rest == 90) {
				m_zmin = -5 * m_camfactor;
			} else {
				// e.g. rest 45: 90 / 45 = 2, -25 / 2 = -12.5, times the factor.
				m_zmin = -25 / (90 / (90 - rest)) * m_camfactor;
			}
		} else if (rest > 90 && rest <= 180) { 
			m_zmin = 5 * m_camfactor;
		} else if (rest > 180 && rest <= 270) {
			// e.g. rest 225: 90 / 45 = 2, giving -7.5 times the factor.
			m_zmin = -15 / (90 / (rest - 180)) * m_camfactor;
		} else if (rest > 270 && rest <= 360) {
			m_zmin = -25 * m_camfactor;
		}
		m_zmax = m_zmin + 15;
	}

	private void Update () {
		if (m_inputstate == InputState.MOVING) {
			float factor = m_levelcam.fieldOfView /33.4f;
			// The -2 flips the drag direction, and the factor slows panning when zoomed in, e.g.
			// FOV 10 pans at about 0.3 of full speed; Translate moves in the camera's own axes,
			// and AdjustCamera then clamps the result.
			Vector3 delta = new Vector3 (m_movement.x * Time.deltaTime * -2 * factor, 0, m_movement.y * Time.deltaTime * -2 * factor);
			m_levelcam.transform.Translate (delta);
			AdjustCamera ();
		}
	}

	/// <summary>
	/// PINCH_AND_ROTATE marks the overlap; ending either gesture returns to the state of the other
	/// one.
	/// </summary>
	public enum InputState {
		NONE,
		ROTATING,
		PINCHING,
		MOVING,
		PINCH_AND_ROTATE
	}

	public enum HitTarget {
		NONE,
		LEVELEXTRA,
		PLAYER,
		TARGET,
        SPECIALBAG
	}
}
