/*
 * A passenger in the airport level walks from the spawn to the entry, waits in a slot of the
 * waiting area, collects its wanted luggage and leaves by the exit, where its score is added and
 * the object is destroyed. Update runs each frame and handles the patience drain and score, stall
 * detection, a coarse state machine, the start of interaction coroutines and following in a
 * polonaise. Other objects call the public methods (AttachLuggage, AttachCart, HasPeed, Drink,
 * Cure and similar), and most of them end in ProceedToWaitingArea. SetTarget is the one route to a
 * new destination: it releases held slots, pre-occupied targets, dancing and Amex talks before
 * handing the position to AIFollow. Type and MyFlight must be set before Start runs, because Start
 * builds the circles from the flight's belt and starts walking with the animator that the Type
 * setter loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Player : MonoBehaviour {

	/// <summary>
	/// Update advances only some of these: SPAWNED, REACHED_ENTRY and REACHED_WAITINGAREA while
	/// moving, and ENTERED_ENTRY, WALKING_TO_WAITINGAREA and ENTERED_PICKUP while stopped. The
	/// piano values are set by GotoPiano, PlayPiano and LeavePiano, and ENTERED_ENTRY by the
	/// HasReachedEntry setter.
	/// </summary>
	public enum PlayerState {SPAWNED, WALKING_TO_ENTRY, ENTERED_ENTRY, REACHED_ENTRY, WALKING_TO_WAITINGAREA, REACHED_WAITINGAREA,
		WALKING_TO_PICKUP, ENTERED_PICKUP, REACHED_PICKUP, WALKING_TO_EXIT, REACHED_EXIT, WALKING_TO_PIANO, PLAYING_PIANO, LEAVING_PIANO }
	private PlayerState m_state;
	
	/// <summary>
	/// Start sets IDLE, StartMoving sets WALK_START and StopMoving sets WALK_END.
	/// </summary>
	public enum MovementState {IDLE, WALK_START, WALKING, WALK_END};
	public MovementState m_movement;
	
	private bool m_selected = false;
	
	private AIFollow m_aifollow;
	private bool m_ismoving = false;
	/// <summary>
	/// Becomes true only once every wanted bag is carried. From then on the patience drain in
	/// Update is frozen.
	/// </summary>
	private bool m_iscarryingbag = false;
	/// <summary>
	/// Gates the patience drain and Select. It is set only through the HasReachedEntry setter.
	/// </summary>
	private bool m_hasreachedentry = false;
	private bool m_isleaving = false;
	
	/// <summary>
	/// True while WaitingSpot holds a slot in the waiting area or spalier that must be given back
	/// before another slot is taken.
	/// </summary>
	public bool HasTakenWaiting {get; private set;}
	
	public bool IsPreOccupying {get; private set;}
	public Target PreOccupyTarget {get; set;}
	
	public Flight MyFlight {get; set;}
	/// <summary>
	/// Colour suffix for the selection disc prefab, taken from the number of the flight's belt.
	/// </summary>
	private string SelectionDisk {get; set;}
	
	/// <summary>
	/// Held at y 2, so it can be compared with the body position in Update and CheckPosition.
	/// </summary>
	private Vector3 CurrentTarget {get; set;}
	private Vector3 WaitingSpot {get; set;}
	
	/// <summary>
	/// Accumulated seconds, scaled by the level's GlobalSpeed, during which patience has drained.
	/// Patience is recomputed from it each frame.
	/// </summary>
	private double m_patiencecounter = 0f;
	private bool m_patiencelost = false;
	private int m_score = 0;
	private float m_speed;
	private bool m_ispaused = false;
	
	private Animator m_anim;
	private PlayerType m_type = PlayerType.NONE;
	
	// Luggage
	private List<FlightLuggage> m_wantedluggage = new List<FlightLuggage>();
	private List<Luggage> m_carriedbag = new List<Luggage>();
	
	private Transform m_model;
	/// <summary>
	/// These initializers read the level when the component is constructed, so the level must
	/// already exist at that point.
	/// </summary>
	private Vector3 m_passedentry = GlobalManager.GetLevel.LevelEntry;
	private Vector3 m_exitpoint = GlobalManager.GetLevel.LevelExit;
	private Vector3 m_oldposition;
	private Vector3 OldTarget {get; set;}
	private Vector3 OldPosition {get; set;}
	
	/// <summary>
	/// Read only by the penalty for a busted duty passenger in CalculateFinalScore.
	/// </summary>
	private double m_startingpatience = 100f;
	private double m_patience = 100;
	/// <summary>
	/// Multiplier on the drain. SelectType loads it from save data, TalkTo and EndTalk scale it,
	/// and Kiss lowers it.
	/// </summary>
	private double m_patienceloss=1f;
	
	// Player circles
	public Transform m_righthand;
	public Transform m_lefthand;
	
	/// <summary>
	/// The player circle is parented to the passenger. The target circle stays free in world space,
	/// so Exit must destroy it separately.
	/// </summary>
	private GameObject m_playercircle;
	private GameObject m_targetcircle;
	
	private bool m_hasreachedtarget = false; // Whether the player has reached the target or not
	private bool m_playerwantsextra = false;
	
	/// <summary>
	/// Multiplies both the movement speed and the animator speed.
	/// </summary>
	private float m_speedmodifier = 2.5f;
	private float m_sicktimer = 0f;
	
	/// <summary>
	/// Together these allow only one CheckPosition per target. SetTarget clears TargetChecked, and
	/// the check sets it again.
	/// </summary>
	private bool CheckingTarget {get; set;}
	private bool TargetChecked {get; set;}
	
	private bool GrannyPatienceReset {get; set;}
	
	// Extras
	public bool Duty {get; set;}
	public bool Busted {get; set;}
	public bool WantsDuty {get; set;}
	public float DutyPunish {get; set;}
	public int DutyMultiplier {get; set;}
	public bool DutyLeaving {get; set;}
	
	public bool NeedsCart {get; set;}
	public bool HasCart {get; private set;}
	public Cart Cart {get; private set;}
	
	public bool HasGarbage {get; set;}
	
	public bool MustPee {get; set;}
	public bool IsUsingToilet {get; set;}
	
	/// <summary>
	/// Patience taken by Steal. While it is above zero, Update pins patience and the bar to zero.
	/// </summary>
	private double StolenPatience {get; set;}
	
	public bool Sick {get; set;}
	public bool IsUsingInfo {get; private set;}	
	
	public bool MustDrink {get; set;}	
	
	public bool Pickup {get; set;}
	
	public bool WantsToGiveCredit {get; set;}
	public bool HasGivenCredit {get; private set;}
	
	public bool TalkedTo {get; private set;}
	private Amex TalkingTo {get; set;}
	
	public bool IsWalkingOnBelt {get; private set;}
	
	public bool HasVisitedAquarium {get; set;}
	public bool WantsToVisitAquarium {get; set;}
	
	//Polonaise stuff
	public bool IsDancing {get; private set;}
	public Polonaise CurrentPolonaise {get; private set;}
	private Transform LastDancer {get; set;}
	
	// Interaction
	private bool KissStarted {get; set;}
	public bool HasKissed {get; set;}
	
	/// <summary>
	/// The partner and the role of the current two-person interaction. The active partner walks
	/// over, and the passive one turns to face it.
	/// </summary>
	private Player InteractionPartner {get; set;}
	public bool IsInteracting {get; private set;}
	private bool ShouldRotate {get; set;}
	private Vector3 RotateDirection {get; set;}
	private Interactions CurrentInteraction {get; set;}
	private bool IsActivePartner {get; set;}
	
	private bool MassageHasStarted {get; set;}
	private bool BusinessHasStarted {get; set;}
	private bool GrannyTalkStarted {get; set;}
	
	/// <summary>
	/// The circles need MyFlight. m_aifollow must be fetched before MoveToStart, because SetTarget
	/// and StartMoving use it and the animator.
	/// </summary>
	void Start () {
		m_playercircle = SpawnCircle(false);
		m_targetcircle= SpawnCircle(true, m_passedentry);
		
		HideCircles();
		
		m_movement = MovementState.IDLE;
		m_aifollow = GetComponent<AIFollow>();
		
		m_aifollow.speed = m_speed;
		
		// Paired with UnregisterPlayer in Exit.
		GlobalManager.GetLevel.Players.RegisterPlayer(this);
		MoveToStart();
		
		// These three subscriptions are removed again in OnDisable, so a disabled or destroyed
		// passenger is not called through the static events.
		LevelManager.OnSpeedChange +=OnGlobalSpeedChange;
		PlayerManager.OnJokerEventStarted += OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped += OnJokerEventStopped;
	}
	
	/// <summary>
	/// Uses the same formula as SelectType. For example, a saved speed of 2, a modifier of 2.5 and
	/// a global speed of 1 give 0.55·2·2.5·1 = 2.75.
	/// </summary>
	private void OnGlobalSpeedChange(float speed) {
		SaveManager.GSPassenger passenger = GlobalManager.GetSavemanager.GetPassenger(m_type);
		m_speed = 0.55f * passenger.speed * m_speedmodifier * speed;
		m_aifollow.speed = m_speed;
		
		m_anim.speed = m_speedmodifier * speed;
	}
	
	private void OnDisable() {
		LevelManager.OnSpeedChange -=OnGlobalSpeedChange;
		PlayerManager.OnJokerEventStarted -= OnJokerEventStarted;
		PlayerManager.OnJokerEventStopped -= OnJokerEventStopped;
	}
	
	void Update () {
		// While leaving, the passenger is redirected to the exit whenever its target differs from
		// the exit in both x and z. He was finished as he left, so he is only sent on.
		if(m_isleaving) {
			if(CurrentTarget.x != GlobalManager.GetLevel.LevelExit.x &&
					CurrentTarget.z != GlobalManager.GetLevel.LevelExit.z) {
				SetTarget(m_exitpoint);
			}
		}
		
		// Stall detection. Within 0.15 of the target, one frame records the position, and a later
		// frame at exactly the same spot starts CheckPosition.
		if(Vector3.Distance(transform.position, CurrentTarget) <= 0.15f && !CheckingTarget && !TargetChecked) {
			if(transform.position == OldPosition) {
				StartCoroutine(CheckPosition());
			} else {
				OldPosition = transform.position;
			}
		}
		
		// m_patiencelost is set directly here without adding to the impatient count, and it keeps
		// the drain block below from overwriting the zero.
		if(StolenPatience > 0) {
			m_patience = 0f;
			m_patiencelost = true;
			gameObject.GetComponent<PatienceBar>().Progress = 0f;
		}
		
		// Applies only on the passive side of a granny talk: it refills the bar once and clears
		// the flag. The active side keeps its flag until StopGrannyTalk.
		if(GrannyPatienceReset && !IsActivePartner) {
			m_patiencecounter = 0d;
			gameObject.GetComponent<PatienceBar>().Progress = 100f;
			GrannyPatienceReset = false;
		}
		
		// The full patience is 100 per wanted bag. For example, with 2 bags, a counter of 40, a
		// loss of 1.5 and a global factor of 1, patience is 200 − 60 = 140. The drain pauses while
		// paused, interacting or carrying the bags.
		if(m_hasreachedentry && !m_patiencelost && !m_iscarryingbag && !m_ispaused && !IsInteracting) {
			gameObject.GetComponent<PatienceBar>().StartingValue = 100 * m_wantedluggage.Count;
			gameObject.GetComponent<PatienceBar>().Show = true;
			
			m_patience = 100 * m_wantedluggage.Count - (m_patiencecounter*m_patienceloss)*GlobalManager.GetLevel.GlobalPatienceFactor;
			gameObject.GetComponent<PatienceBar>().Progress = (float) m_patience;
			
			// The counter grows after patience is computed, so each frame's patience uses the
			// total from the frames before it.
			m_patiencecounter+=Time.deltaTime*GlobalManager.GetLevel.GlobalSpeed;
			
			CalculateScore();
			// The impatient-person count is only added once, because m_patiencelost then blocks
			// this whole block until ResetPatience clears it and takes him off the count.
			if(m_patience <= 0f) {
					m_patiencelost = true;				
					GlobalManager.GetGameProgress.AddImpatientPerson();
			}
		}
		
		// Only movement flips the state here. Arrival states such as ENTERED_ENTRY come from
		// outside this class.
		if(m_ismoving) {
			if (m_state == PlayerState.SPAWNED) {
				m_state = PlayerState.WALKING_TO_ENTRY;
			} else if(m_state == PlayerState.REACHED_ENTRY) {
				m_state = PlayerState.WALKING_TO_WAITINGAREA;
			} else if(m_state == PlayerState.REACHED_WAITINGAREA) {
				m_state = PlayerState.WALKING_TO_PICKUP;
			}
		}
		else {
			if(m_state == PlayerState.ENTERED_ENTRY) { 
				m_state = PlayerState.REACHED_ENTRY;
			} else if(m_state == PlayerState.WALKING_TO_WAITINGAREA) {
				m_state = PlayerState.REACHED_WAITINGAREA;
			} else if(m_state == PlayerState.REACHED_WAITINGAREA) {
			} else if(m_state == PlayerState.ENTERED_PICKUP) {
				m_state = PlayerState.REACHED_PICKUP;
			}
		}
		
		// The target counts as reached once the two circles are within 1.3 units. The flag is
		// cleared again by each SetTarget.
		if(Vector3.Distance(m_playercircle.transform.position, m_targetcircle.transform.position)<1.3f && 
				!m_hasreachedtarget) {
			m_hasreachedtarget = true;
		}
		
		// Only the active partner starts these coroutines, once each, guarded by their started
		// flags. Each one also starts the partner's side where needed. WaitforMassage is started
		// by name so that StopMassage can stop it by name.
		if(m_hasreachedtarget) {
			m_targetcircle.SetActive(false);
			if(IsInteracting && IsActivePartner && CurrentInteraction == Interactions.STEWARDESS_MASSAGE && !MassageHasStarted) {
				StartCoroutine("WaitforMassage");
			} else if(IsInteracting && IsActivePartner && CurrentInteraction == Interactions.BUSINESS && !BusinessHasStarted) {
				StartCoroutine(MakeBusiness());
			} else if(IsInteracting && IsActivePartner && CurrentInteraction == Interactions.EVERYBODY_GRANNY && !GrannyTalkStarted) {
				StartCoroutine(ResetGrannyPatience());
			} else if(IsInteracting && IsActivePartner && CurrentInteraction == Interactions.KISS && !KissStarted) {
				StartCoroutine(Kiss());
			}
		}
		
		// Every 0.33 s while selected, the sick passenger's menu shows the first wanted bag of a
		// random passenger. That passenger must have at least one entry in Wanted.
		if(Sick && m_selected) {
			if(m_sicktimer <= 0f) {
				m_sicktimer = 0.33f;
				GlobalManager.GetLevel.LevelMenu.SetRandomIcon(GlobalManager.GetLevel.Players.GetRandomPlayer().Wanted[0]);
			}
			m_sicktimer -= Time.deltaTime;
		}
		
		// Turns slowly toward RotateDirection, then drops pitch and roll so only the yaw remains.
		if(ShouldRotate) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(RotateDirection), 1f*Time.deltaTime);
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
		
		// Follows 0.6 units behind the last dancer, moving at most 0.1 per frame in x and z, with
		// y pinned to 2. LastDancer is fetched once.
		if(IsDancing) {
			if(LastDancer == null) LastDancer = CurrentPolonaise.GetLastDancerPosition();
			
			Vector3 behind = LastDancer.position - (LastDancer.position - transform.position).normalized * 0.6f;
			transform.position = new Vector3(Mathf.MoveTowards(transform.position.x, behind.x, 0.1f), 2.0f, Mathf.MoveTowards(transform.position.z, behind.z, 0.1f));
			transform.rotation = Quaternion.Slerp(transform.rotation, LastDancer.rotation, 0.1f);
		}
	}
	
	/// <summary>
	/// Clearing the counter refills patience to the full 100 per bag on the next drain frame.
	/// </summary>
	void ResetPatience() {
		// A passenger counted as impatient is taken off the count, as his patience is refreshed.
		if(m_patiencelost) GlobalManager.GetGameProgress.RemoveImpatientPerson();
		m_patiencecounter = 0d;
		m_patiencelost = false;
	}
	
	/// <summary>
	/// Waits 0.3 s. If the body is still within 1 unit of the target and has not moved since,
	/// setting IsMoving to false calls StopMoving. TargetChecked then blocks further checks until
	/// the next SetTarget.
	/// </summary>
	IEnumerator CheckPosition() {
		CheckingTarget = true;
		OldTarget = transform.position;
		yield return new WaitForSeconds(0.3f);
		
		if(Vector3.Distance(transform.position, CurrentTarget)<1f && transform.position == OldTarget && IsMoving) {
			IsMoving = false;
		}
		
		TargetChecked = true;
		CheckingTarget = false;
	}
	
	public void SetTarget(Vector3 position) {
		SetTarget(false, position);
	}
	
	/// <summary>
	/// A sick passenger at the info desk ignores every new target, so Cure must clear IsUsingInfo
	/// before sending it on.
	/// </summary>
	public void SetTarget(bool showcircle, Vector3 position) {
		if(Sick && IsUsingInfo) return;
		
		CurrentTarget = new Vector3(position.x, 2f, position.z);
		TargetChecked = false;
		
		// This releases any held slot. Callers that hold a new slot clear the flag before calling,
		// so the new slot is not released here.
		if(HasTakenWaiting) {
			GlobalManager.GetLevel.WaitingArea.LeavePosition(WaitingSpot);
			HasTakenWaiting = false;
		}
		
		if(IsPreOccupying) {
			PreOccupyTarget.PreOccupied = false;
			IsPreOccupying = false;
		}
		
		if(WantsToGiveCredit) {
			WantsToGiveCredit = false;
		}
		
		if(IsDancing) {
			Stopdancing();
			CurrentPolonaise.Leave();
		}
		
		// AIFollow gets the raw position, while CurrentTarget keeps the copy with y set to 2.
		m_aifollow.SetTarget(position);
		m_hasreachedtarget = false;
		
		ChangeTargetCircle(position, showcircle);
		
		if(TalkedTo) {
			EndTalk();
		}
		
		// When paused, the target is stored but walking waits until Unpause.
		if(!m_ispaused) StartMoving();
	}
	
	void StartMoving() {
		// An animator speed above zero selects walking, and StopMoving sets it to 0.
		m_anim.SetFloat("speed", 1.1f);
		m_anim.speed = m_speedmodifier * GlobalManager.GetLevel.GlobalSpeed;
		m_movement = MovementState.WALK_START;
		m_ismoving = true;
		
		m_aifollow.Resume();
	}
	
	public void StopMoving() {
		m_anim.SetFloat("speed", 0f);
		m_anim.speed = 1f * GlobalManager.GetLevel.GlobalSpeed;
		m_movement = MovementState.WALK_END;
		m_ismoving = false;
		
		m_aifollow.Stop();
	}
	
	void MoveToStart() {
		SetTarget(m_passedentry);
	}
	
	/// <summary>
	/// The flight is told the passenger is finished before it walks out. Duty passengers keep their
	/// bar and are not flagged as leaving, so they stay selectable and Select shows the exit
	/// indicator for them.
	/// </summary>
	void ExitBuilding() {
		MyFlight.FinishPassenger();
		if(IsInteracting) StopInteraction(true);
		GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_PASSENGER_LEAVING);
		GlobalManager.GetLevel.Players.UnselectPlayer(this);
		SetTarget(m_exitpoint);
		
		if(!Duty) {
			gameObject.GetComponent<PatienceBar>().Show = false;
			m_isleaving = true;
		} else {
			DutyLeaving = true;
		}
	}
	
	// Okay, this is a complete mess ... but it is needed for the piano part
	public void GotoPiano() {
		m_playerwantsextra = true;
		m_state = PlayerState.WALKING_TO_PIANO;
		SetTarget(true, GlobalManager.GetLevel.LevelExtra.position);
	}
	
	/// <summary>
	/// Stores the position so that LeavePiano can put the passenger back, then places it at the
	/// piano with the model rotated as the extra's transform.
	/// </summary>
	public void PlayPiano() {
		m_state = PlayerState.PLAYING_PIANO;
		
		GlobalManager.GetLevel.Players.UsingExtra = this;
		gameObject.GetComponent<PatienceBar>().Show = false;
		StopMoving();
		
		m_oldposition = transform.position;
		transform.position = GlobalManager.GetLevel.LevelExtra.position;
		transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
		
		m_model.localRotation = GlobalManager.GetLevel.LevelExtra.localRotation;
		
		m_anim.SetBool("piano", true);
		m_anim.speed = 1f;
		
		GlobalManager.GetSoundManager.AdjustBackgroundVolume(1f);
		GlobalManager.GetSoundManager.PlayMusic(SoundManager.Music.PIANO);
		GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_PIANO_PLAY);
	}
	
	/// <summary>
	/// Unpause shows the bar again and resumes walking to the stored target unless the passenger is
	/// interacting or talking.
	/// </summary>
	public void LeavePiano() {
		m_playerwantsextra = false;
		
		m_state = PlayerState.LEAVING_PIANO;
		GlobalManager.GetLevel.Players.UsingExtra = null;

		m_model.localRotation = Quaternion.Euler(Vector3.zero);
		transform.position = m_oldposition;
		m_anim.SetBool("piano", false);

		Unpause();
		
		GlobalManager.GetSoundManager.StopMusic();
		GlobalManager.GetSoundManager.AdjustBackgroundVolume(0.3f);
	}
	
	/// <summary>
	/// Accepted only once and only when a cart is needed. false tells the caller the cart was not
	/// taken.
	/// </summary>
	public bool AttachCart(Cart cart) {
		if(!HasCart && NeedsCart) {
			Cart = cart;
			HasCart = true;
			ProceedToWaitingArea();
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Each of these completion handlers clears its need and sends the passenger back to a waiting
	/// slot.
	/// </summary>
	public void HasThrownGarbageAway() {
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.GARBAGE);
		HasGarbage = false;
		ProceedToWaitingArea();
	}
	
	public void HasPeed() {
		IsUsingToilet = false;
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.WC);
		MustPee = false;
		ProceedToWaitingArea();
	}
	
	public void ToiletUnavailable() {
		ProceedToWaitingArea();
	}
	
	public void GiveCredit() {
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.COIN_IN_HAT);
		HasGivenCredit = true;
		ProceedToWaitingArea();
	}
	
	public void Drink() {
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.SODA);
		MustDrink = false;
		ProceedToWaitingArea();
	}
	
	/// <summary>
	/// IsUsingInfo is cleared first, because SetTarget ignores targets while Sick and IsUsingInfo
	/// are both set. The icons are refreshed to replace the random ones the sick passenger showed.
	/// </summary>
	public void Cure() {
		IsUsingInfo = false;
		Sick = false;
		ProceedToWaitingArea();
		if(m_selected) GlobalManager.GetLevel.LevelMenu.SetIcons(Wanted, Duty);
	}
	
	public void UseInfo() {
		IsUsingInfo = true;
	}
	
	/// <summary>
	/// If patience was already 0, StolenPatience is 0 and Update does not pin the bar.
	/// </summary>
	public void Steal() {
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.BAGSTEAL);
		StolenPatience = m_patience;
		m_patience = 0f;
		GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_FIRST_COP);
	}
	
	/// <summary>
	/// Restores the value and clears the lost flag. Update recomputes patience from the counter on
	/// its next drain frame, and the impatient count is not touched.
	/// </summary>
	public void GiveStealingBack() {
		m_patience = StolenPatience;
		m_patiencelost = false;
		StolenPatience = 0f;
		GetComponent<PatienceBar>().StopBlinking();
	}
	
	/// <summary>
	/// The drain is raised by a factor of 1.15 while talking, and EndTalk divides it back. For
	/// example, 1.0 goes to 1.15 and then back to 1.0.
	/// </summary>
	public void TalkTo(Amex a) {
		StopMoving();
		RotateDirection = a.transform.position - transform.position;
		ShouldRotate = true;
		TalkingTo = a;
		TalkedTo = true;
		m_patienceloss *= 1.15;
		StartCoroutine(TalkingToAmex());
	}
	
	/// <summary>
	/// Spawns an icon each second until EndTalk clears TalkedTo.
	/// </summary>
	public IEnumerator TalkingToAmex() {
		while(TalkedTo) {
			GlobalManager.GetLevel.LevelMenu.SpawnDollar(transform.position, OverheadSpawn.MIXED);
			yield return new WaitForSeconds(1f);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Called from SetTarget only while TalkedTo is set, so TalkingTo is present.
	/// </summary>
	public void EndTalk() {
		StopCoroutine("TalkingToAmex");
		
		ShouldRotate = false;
		TalkingTo.EndTalk();
		TalkedTo= false;
		TalkingTo = null;
		m_patienceloss /= 1.15;
	}
	
	/// <summary>
	/// AIFollow is disabled so that the dance step in Update owns the position. The waiting slot is
	/// given back.
	/// </summary>
	public void Startdancing(Polonaise p) {
		if(HasTakenWaiting) {
			GlobalManager.GetLevel.WaitingArea.LeavePosition(WaitingSpot);
			HasTakenWaiting = false;
		}
		m_aifollow.enabled = false;
		
		m_anim.SetFloat("speed", 2f);
		m_anim.SetBool("polonaise", true);
		m_anim.SetLayerWeight(1, 1f);
		
		CurrentPolonaise = p;
		IsDancing = true;
	}
	
	/// <summary>
	/// SetTarget calls this and then leaves the polonaise itself.
	/// </summary>
	public void Stopdancing() {
		m_aifollow.enabled=true;
		
		m_anim.SetBool("polonaise", false);
		
		IsDancing = false;
	}
	
	public void Pickmeup() {
		Pickup = false;
		ExitBuilding();
	}
	
	/// <summary>
	/// Passengers free to move go to a spalier slot. An interaction is dropped without calling the
	/// partner, since every passenger receives this event.
	/// </summary>
	void OnJokerEventStarted() {
		if(!IsPreOccupying && !IsCarryingBag && !IsUsingInfo && !IsUsingToilet) {
			if(IsInteracting) {
				StopInteractionNoActive();
			}
			ProceedToSpalier();
		}
	}
	
	/// <summary>
	/// Patience restarts unless the bags are carried. The random 0.01–0.1 s delay spreads the
	/// returns over a few frames.
	/// </summary>
	void OnJokerEventStopped() {
		if(!IsCarryingBag) ResetPatience();
		
		StartCoroutine(WaitABit());
	}
	
	IEnumerator WaitABit() {
		yield return new WaitForSeconds(Random.Range(0.01f, 0.1f));
		
		if(!IsPreOccupying) {
			ProceedToWaitingArea();
		}
	}
	
	/// <summary>
	/// IsInteracting freezes the drain and stops Unpause from resuming. The body is parented to the
	/// belt, facing along it at the given height.
	/// </summary>
	public void WalkOnBelt(GameObject newparent, float ycorrector) {
		GlobalManager.GetLevel.Players.UnselectPlayer(this);
		m_anim.SetBool("onbelt", true);
		IsInteracting = true;
		StopMoving();
		IsWalkingOnBelt = true;
		transform.parent = newparent.transform;
		transform.localScale = new Vector3(1f, 1f, 1f);
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
		transform.localPosition = new Vector3(0f, ycorrector, 0f);
	}
	
	public void ExitBelt() {
		m_anim.SetBool("onbelt", false);
		IsInteracting = false;
		transform.parent = null;
		// After unparenting, the local position is the world position, so only the height is
		// reset.
		transform.localPosition = new Vector3(transform.localPosition.x, 1.9f, transform.localPosition.z);
		IsWalkingOnBelt=false;
		ProceedToWaitingArea();
	}
	
	public void VisitAquarium() {
		HasVisitedAquarium = true;
		ProceedToWaitingArea();
	}
	
	/// <summary>
	/// A running interaction is ended for both partners first.
	/// </summary>
	public void StartInteraction(Interactions interaction, Player partner, bool activepartner) {
		if(IsInteracting)	StopInteraction(true);
		
		StopMoving();
		
		InteractionPartner = partner;
		CurrentInteraction = interaction;
		IsActivePartner = activepartner;
		IsInteracting = true;
		
		switch(interaction) {
		case Interactions.STEWARDESS_MASSAGE:
			StartMassage(activepartner);
			break;
		case Interactions.BUSINESS:
			StartBusiness(activepartner);
			break;
		case Interactions.EVERYBODY_GRANNY:
			StartGrannyTalk(activepartner);
			break;
		case Interactions.KISS:
			StartKiss(activepartner);
			break;
		}
	}
	
	/// <summary>
	/// The partner is not called. KISS has no case here.
	/// </summary>
	public void StopInteractionNoActive() {
		InteractionPartner = null;
		IsInteracting = false;
		
		switch(CurrentInteraction) {
		case Interactions.STEWARDESS_MASSAGE:
			StopMassage();
			break;
		case Interactions.BUSINESS:
			StopBusiness();
			break;
		case Interactions.EVERYBODY_GRANNY:
			StopGrannyTalk();
			break;
		}
	}
	
	/// <summary>
	/// The partner is called with false, so it does not call back into this passenger.
	/// </summary>
	public void StopInteraction(bool active) {
		if(active) {
			InteractionPartner.StopInteraction(false);
		}
		
		InteractionPartner = null;
		IsInteracting = false;
		
		switch(CurrentInteraction) {
		case Interactions.STEWARDESS_MASSAGE:
			StopMassage();
			break;
		case Interactions.BUSINESS:
			StopBusiness();
			break;
		case Interactions.EVERYBODY_GRANNY:
			StopGrannyTalk();
			break;
		}
	}
	
	/// <summary>
	/// For example, a partner 2 units east gives a target 1.65 units east, 0.35 short of it.
	/// </summary>
	private void StartGrannyTalk(bool active) {
		if(active) {
			GlobalManager.Achievements.AddGrannytalk();
			Vector3 direction = InteractionPartner.transform.position - transform.position;
			
			SetTarget(true, InteractionPartner.transform.position - direction.normalized * 0.35f);
		} else {
			RotateDirection = InteractionPartner.transform.position - transform.position;
			ShouldRotate = true;
		}
	}
	
	/// <summary>
	/// The flag takes effect in Update only on the passive side. The partner's call runs with
	/// IsActivePartner false, so it does not start this side again. An icon spawns each second
	/// until StopGrannyTalk.
	/// </summary>
	private IEnumerator ResetGrannyPatience() {
		GrannyTalkStarted = true;
		GrannyPatienceReset = true;
		
		if(IsActivePartner) {
			StartCoroutine(InteractionPartner.ResetGrannyPatience());
		}
		
		while(GrannyTalkStarted) {
			GlobalManager.GetLevel.LevelMenu.SpawnDollar(transform.position, OverheadSpawn.BLAH);
			yield return new WaitForSeconds(1f);
		}
		
		yield break;
	}
	
	private void StartKiss(bool active) {
		if(active) {
			Vector3 direction = InteractionPartner.transform.position - transform.position;			
			SetTarget(true, InteractionPartner.transform.position - direction.normalized * 0.35f);
		} else {
			RotateDirection = InteractionPartner.transform.position - transform.position;
			ShouldRotate = true;
		}
	}
	
	/// <summary>
	/// After 1 s the drain factor drops by 15, clamped at 0, so any factor up to 15 stops the drain
	/// entirely.
	/// </summary>
	private IEnumerator Kiss() {
		KissStarted = true;
		HasKissed = true;
		if(IsActivePartner) {
			GlobalManager.GetLevel.LevelMenu.SpawnDollar(transform.position, OverheadSpawn.KISS);
			StartCoroutine(InteractionPartner.Kiss());
			GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.KISS);
		}
		
		yield return new WaitForSeconds(1f);
		
		m_patienceloss-=15f; if(m_patienceloss < 0f) m_patienceloss = 0f;
		
		if(!IsActivePartner)
			ShouldRotate = false;
	}
	
	private void StopGrannyTalk() {
		GrannyTalkStarted = false;
		GrannyPatienceReset = false;
		if(!IsActivePartner)
			ShouldRotate = false;
	}
	
	/// <summary>
	/// Unlike the other interactions, the passive side turns away from the partner.
	/// </summary>
	private void StartMassage(bool active) {
		if(active) {
			GlobalManager.Achievements.AddMassage();
			Vector3 direction = InteractionPartner.transform.position - transform.position;
			
			SetTarget(true, InteractionPartner.transform.position - direction.normalized * 0.35f);
		} else {
			RotateDirection = transform.position - InteractionPartner.transform.position;
			ShouldRotate = true;
		}
	}
	
	private void StopMassage() {
		if(!IsActivePartner) {
			ShouldRotate = false;		
			return;
		} else {
			StopCoroutine("WaitforMassage");
			MassageHasStarted = false;
			m_anim.SetBool("massage", false);
		}
	}
	
	/// <summary>
	/// Starts the massage animation at half speed after a 1 s delay.
	/// </summary>
	private IEnumerator WaitforMassage() {
		MassageHasStarted = true;
		yield return new WaitForSeconds(1f);	
		
		m_anim.SetBool("massage", true);
		m_anim.speed=0.5f;
	}
	
	/// <summary>
	/// The active side also starts the partner's loop. Each side spawns a dollar icon each second
	/// until StopBusiness.
	/// </summary>
	public IEnumerator MakeBusiness() {
		BusinessHasStarted = true;
		
		if(IsActivePartner) {
			GlobalManager.Achievements.AddBusiness();
			StartCoroutine(InteractionPartner.MakeBusiness());
		}
		
		while(BusinessHasStarted) {
			GlobalManager.GetLevel.LevelMenu.SpawnDollar(transform.position, OverheadSpawn.DOLLAR);
			yield return new WaitForSeconds(1f);
		}
		
		yield break;
	}
	
	private void StopBusiness() {
		BusinessHasStarted = false;
		if(!IsActivePartner) {
			ShouldRotate = false;
		}
		
		StopCoroutine("MakeBusiness");
	}
	
	private void StartBusiness(bool active) {
		if(active) {
			Vector3 direction = InteractionPartner.transform.position - transform.position;
			
			SetTarget(true, InteractionPartner.transform.position - direction.normalized * 0.35f);
		} else {
			RotateDirection = InteractionPartner.transform.position - transform.position;
			ShouldRotate = true;
		}
	}
	
	/// <summary>
	/// Nothing else happens until the carried count equals the wanted count. For example, with 2
	/// wanted bags the second call freezes the drain, and the passenger then leaves or, if Pickup
	/// is set, waits in a slot.
	/// </summary>
	public void AttachLuggage(Luggage luggage) {
		if(m_selected) GlobalManager.GetLevel.LevelMenu.SetIcons(Wanted, Duty);
		
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.LUGGAGE_PICKUP);
		m_carriedbag.Add(luggage);
		if(m_carriedbag.Count == m_wantedluggage.Count) {
			m_iscarryingbag = true;
			m_anim.SetBool("carriesluggage", true);
			
			if(!Pickup) {
				ExitBuilding();
			} else {
				ProceedToWaitingArea();
			}
		}
	}
	
	/// <summary>
	/// Matches the flight entry the bag is attached to against the wanted list.
	/// </summary>
	public bool IsWantedLuggage(Luggage luggage) {
		if(m_wantedluggage.Contains(luggage.Attached)) {
			return true;
		} return false;
	}
	
	/// <summary>
	/// SetTarget clears this reservation on the next target.
	/// </summary>
	public void PreOccupy(Target t) {
		IsPreOccupying = true;
		PreOccupyTarget = t;
		PreOccupyTarget.PreOccupied = true;
	}
	
	/// <summary>
	/// The score is settled before the passenger is unregistered and destroyed.
	/// </summary>
	private void Exit() {
		GlobalManager.Achievements.AddPassenger(m_type);
		
		// Score counting here:
		GlobalManager.GetSoundManager.PlaySFX(SoundManager.SFX.COUNT_POINTS);
		CalculateFinalScore();
		
		GlobalManager.GetLevel.Players.UnregisterPlayer(this);
		
		Destroy(m_targetcircle);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// A busted duty passenger with a starting patience of 100 and a DutyPunish of 0.5 scores −50.
	/// Unbusted, a score of 80 with a multiplier of 3 gives 240. Lost patience then overrides
	/// either result with 0.
	/// </summary>
	private void CalculateFinalScore() {
		if(Duty && !WantsDuty) {
			if(Busted) {
				m_score = System.Convert.ToInt32(m_startingpatience * DutyPunish) * (-1);
			} else {
				m_score *= DutyMultiplier;
			}
		}
		
		if(m_patiencelost) m_score = 0;
		
		GlobalManager.GetGameProgress.AddScore(m_score, !Busted);
	}
	
	public void HasReachedExit() {
		Exit();
	}
	
	public void Pause() {
		gameObject.GetComponent<PatienceBar>().Show = false;
		m_ispaused = true;
		StopMoving();
	}
	
	public void Unpause() {
		gameObject.GetComponent<PatienceBar>().Show = true;
		m_ispaused = false;
		if(!IsInteracting && !TalkedTo)
			StartMoving();
	}
	
	/// <summary>
	/// Called from the Type setter. It loads the model and reads speed and drain factor from save
	/// data, with the same formula as OnGlobalSpeedChange.
	/// </summary>
	private void SelectType() {
		SpawnModel();
		SaveManager.GSPassenger passenger = GlobalManager.GetSavemanager.GetPassenger(m_type);
		m_speed = 0.55f * passenger.speed * m_speedmodifier * GlobalManager.GetLevel.GlobalSpeed;
		m_patienceloss = passenger.patiencelosefactor;
	}
	
	/// <summary>
	/// Returns false for NONE, and then no model or animator is loaded.
	/// </summary>
	bool SpawnModel() {
		if( m_type != PlayerType.NONE) {
			switch (m_type) {
			case PlayerType.GRANNY :
				StartCoroutine(LoadModel("granny"));
				break;
			case PlayerType.PILOT :
				StartCoroutine(LoadModel("pilot"));
				break;
			case PlayerType.BUSINESS :
				StartCoroutine(LoadModel("business"));
				break;
			case PlayerType.COMMUTER :
				StartCoroutine(LoadModel("normal"));
				break;
			case PlayerType.HOLIDAY :
				StartCoroutine(LoadModel("holiday"));
				break;
			case PlayerType.STEWARDESS :
				StartCoroutine(LoadModel("stewardess"));
				break;
			case PlayerType.STRESSED_PILOT : // Artwork does not exist yet
				StartCoroutine(LoadModel("pilot"));
				break;
			case PlayerType.DIVER :
				StartCoroutine(LoadModel("diver"));
				break;
			case PlayerType.DIVA :
				StartCoroutine(LoadModel("diva"));
				break;
			case PlayerType.HIGH_SOCIETY :
				StartCoroutine(LoadModel("highSocietyDude"));
				break;
			case PlayerType.CARNIVAL_FEMALE :
				SpawnRandomCarnival(false);
				break;
			case PlayerType.CARNIVAL_MALE :
				SpawnRandomCarnival(true);
				break;
			default :
				StartCoroutine(LoadModel("normal"));
				break;
			}
			return true;
		} return false;
	}
	
	void SpawnRandomCarnival(bool male) {
		// The integer Random.Range(0,2) returns 0 or 1, so each variant is chosen half the time.
		string modelname = Random.Range(0,2)==1?"carnival_1":"carnival_2";
		modelname+=male?"_m":"_f";
		StartCoroutine(LoadModel(modelname));
	}
	
	/// <summary>
	/// StartCoroutine runs the body up to its yield at once, so m_anim and the hands are set before
	/// SpawnModel returns.
	/// </summary>
	IEnumerator LoadModel(string modelname) {
		GameObject go = (GameObject) Instantiate(Resources.Load("Prefabs/Models/" + modelname));
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0f, -1.9f, 0f);
		m_anim = go.GetComponent<Animator>();		
		m_model = go.transform;
		
		m_righthand = go.GetComponent<PlayerModel>().m_righthand;
		m_lefthand = go.GetComponent<PlayerModel>().m_lefthand;
		yield return null;
	}
	
	/// <summary>
	/// System.Math.Round rounds halves to even, so 139.6 becomes 140 and 140.5 stays 140.
	/// </summary>
	private void CalculateScore() {
		m_score = System.Convert.ToInt32(System.Math.Round(m_patience));
	}
	
	public void ProceedToSpalier() {
		// The flag is cleared, so SetTarget does not give the new spalier spot to the waiting area.
		if(HasTakenWaiting)	{
			GlobalManager.GetLevel.WaitingArea.LeavePosition(WaitingSpot);
			HasTakenWaiting = false;
		}
		
		WaitingSpot = GlobalManager.GetLevel.Spalier.GetFreePosition();
		SetTarget(WaitingSpot);
		HasTakenWaiting = true;
	}
	
	public void ProceedToWaitingArea() {
		// A held spot, in the waiting area or the spalier, is given back here, and the flag cleared
		// before SetTarget, so SetTarget does not give it back again. The flag is set again once
		// the new slot is taken.
		if(HasTakenWaiting) {
			GlobalManager.GetLevel.WaitingArea.LeavePosition(WaitingSpot);
			if(GlobalManager.GetLevel.Spalier != null) GlobalManager.GetLevel.Spalier.LeavePosition(WaitingSpot);
		}
		HasTakenWaiting = false;
		
		WaitingSpot = GlobalManager.GetLevel.WaitingArea.GetFreePosition();
		SetTarget(WaitingSpot);
		
		HasTakenWaiting = true;
	}
	
	// Circles 
	private GameObject SpawnCircle(bool target) {
		return SpawnCircle(target, new Vector3(0f, -1.9f, 0f));
	}
	
	/// <summary>
	/// The belt number is the part after the first '_' in the belt name, so a name such as X_2
	/// gives "_red". Other numbers leave the suffix unset, so the lookup runs again on the next
	/// call.
	/// </summary>
	private GameObject SpawnCircle(bool target, Vector3 position) {
		if(string.IsNullOrEmpty(SelectionDisk)) {
			int beltnumber = System.Convert.ToInt16(MyFlight.AssignedBelt.Name.Split(new char[]{'_'})[1]);
			switch (beltnumber) {
			case 1:
				SelectionDisk = "_blue";
				break;
			case 2:
				SelectionDisk = "_red";
				break;
			case 3:
				SelectionDisk = "_green";
				break;
			default:
				break;
			}
		}
		
		GameObject ret = (GameObject) Instantiate(Resources.Load("Prefabs/Models/Selection/selectionDisc" + SelectionDisk));
		
		if(!target) {
			ret.transform.parent = transform;
			ret.transform.localPosition = position;
		}
		else {
			ret.transform.position = position;
		}
		ret.GetComponent<AnimatedSelector>().SetTarget(target);
		return ret;
	}
	
	private void ChangeTargetCircle(Vector3 p, bool show) {
		// The circle is moved even when hidden, so it is at the right place when Select shows it.
		m_targetcircle.transform.position = new Vector3(p.x, 0.1f, p.z);
		if(show) m_targetcircle.SetActiveRecursively(true);
	}
	
	private void HideCircles() {
		m_targetcircle.SetActiveRecursively(false);
		m_playercircle.SetActiveRecursively(false);
	}
	
	private void ShowCircles() {
		m_targetcircle.SetActiveRecursively(true);
		m_playercircle.SetActiveRecursively(true);
	}
	
	/// <summary>
	/// Circles and icons appear only after entry and not while leaving. Duty passengers heading out
	/// show the exit that matches WantsDuty.
	/// </summary>
	public void Select() {
		if(m_hasreachedentry && !m_isleaving) {
			m_selected = true;
			tag = "SelectedPlayer";
			
			GlobalManager.GetLevel.LevelMenu.SetIcons(Wanted, Duty);
			
			ShowCircles();
		}
		
		if(DutyLeaving && WantsDuty) {
			GlobalManager.GetLevel.DutyExit.ShowIndicator();
		} else if(DutyLeaving && !WantsDuty) {
			GlobalManager.GetLevel.NormalExit.ShowIndicator();
		}
		
		if(NeedsCart) {
			GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_MULTIPLE_LUGGAGE);
		}
	}
	
	public void Unselect() {
		if(DutyLeaving && WantsDuty) {
			GlobalManager.GetLevel.DutyExit.HideIndicator();
		} else if(DutyLeaving && !WantsDuty) {
			GlobalManager.GetLevel.NormalExit.HideIndicator();
		}
		
		m_selected = false;
		tag = "Player";
		
		HideCircles();
	}
	
	public PlayerState State {
		get { return m_state; }
		set { m_state = value; }
	}
	
	public bool IsMoving {
		get { return m_ismoving; }
		set { 
			// false stops AIFollow and the animation. true only sets the flag and does not resume
			// walking.
			if(!value) StopMoving();
			m_ismoving = value; 
		}
	}
	
	public bool IsCarryingBag {
		get { return m_iscarryingbag; }
		set { m_iscarryingbag = value; }
	}
	
	public List<Luggage> CarriedLuggage {
		// Returns null until every wanted bag is carried.
		get {return m_iscarryingbag?m_carriedbag:null;}
		set {m_carriedbag = value;}
	}
	
	public bool HasReachedEntry {
		get { return m_hasreachedentry; }
		// Any assignment, even false, marks the entry and sends the passenger to a waiting slot.
		set { m_state = PlayerState.ENTERED_ENTRY; ProceedToWaitingArea(); m_hasreachedentry = value; }
	}

	public enum PlayerType {GRANNY, HOLIDAY, COMMUTER, FAMILY, BUSINESS, DIVA, PILOT, STEWARDESS, STRESSED_PILOT, DIVER, HIGH_SOCIETY, CARNIVAL_MALE, CARNIVAL_FEMALE, NONE}
	public PlayerType Type {
		get {return m_type;}
		set {m_type = value; SelectType();}
	}
	
	public bool IsSelected {
		get {return m_selected;}
	}
	
	public float PatienceLoseFactor
	{
		set {m_patienceloss = value;}
	}
	
	public int Score
	{	
		get {return m_score;}
	}
	
	/// <summary>
	/// Only the field changes here. AIFollow receives the speed in Start and on a global speed
	/// change.
	/// </summary>
	public float Speed
	{
		set { m_speed = value;}
	}
	
	public List<FlightLuggage> Wanted
	{
		get {return m_wantedluggage;}
		set {m_wantedluggage = value;}
	}
	
	public bool IsLeaving {
		get {return m_isleaving;}
	}
	
	public bool WantsExtra {
		get {return m_playerwantsextra;}
	}
}
