/*
 * Drives the in-level NGUI HUD. Awake picks font and atlas assets for the screen size, registers
 * this object as the level's menu and subscribes to the player joker events; OnDisable undoes the
 * replacements and the subscriptions. Other managers call in to show flights, luggage icons,
 * score, tutorials, floating overhead sprites and the cop and repair buttons. Button handlers pass
 * pause, mute, speedup, restart and level changes on to GlobalManager. The flight info panel and
 * the pause menu each slide with a single clip played forward or backward, and a score change can
 * count up over several frames in Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelMenuManager : MonoBehaviour {

	/// <summary>
	/// Tracks whether the flight info panel is slid down. ShowHideFlightInfo flips it, and the
	/// auto-hide coroutine checks it so that it only hides a panel that is still showing.
	/// </summary>
	private bool FlightInfoHidden{ get; set;}

	public UILabel ScoreLabel;
	/// <summary>
	/// Seconds between frame-rate samples in Update's debug-build counter; timeleft is reset to
	/// this value after each sample.
	/// </summary>
	float updateinterval = 0.50f;
	/// <summary>
	/// m_currentscore is the value shown during a count-up, m_achievedscore is the target and
	/// m_animationfactor is the number of points added per second. SetScoreText sets all three, and
	/// Update advances the first.
	/// </summary>
	private float m_currentscore;
	private float m_achievedscore;
	private float m_animationfactor;

	/// <summary>
	/// Set by an animated SetScoreText call and cleared by Update once the shown score reaches the
	/// target.
	/// </summary>
	private bool m_animationstarted;

	/// <summary>
	/// Luggage icon slots, filled by index from SetIcons. Slot 0 is also written by SetRandomIcon,
	/// and ClearIcons blanks all of them.
	/// </summary>
	public UISprite[] m_icons;
	/// <summary>
	/// Shows the duty icon when SetIcons is told the flight has duty; only ClearIcons resets it.
	/// </summary>
	public UISprite m_duty;

	public UISprite m_mutesprite;

	/// <summary>
	/// Grid of FlightInfo rows, one for each flight passed to AddFlight.
	/// </summary>
	public UIGrid m_flightinfo;
		
	/// <summary>
	/// Root objects of the in-game HUD, switched on and off together by ShowIngameMenu and
	/// HideIngameMenu.
	/// </summary>
	public GameObject[] m_uianchors;
		
	/// <summary>
	/// The repair and cop buttons are enabled with a blinking effect when an event needs them.
	/// Pressing one makes it unclickable, and it is hidden when its event ends.
	/// </summary>
	public GameObject m_repair;
	public GameObject m_cop;
		
				
	public UISprite m_repairsprite;
		
	/// <summary>
	/// Parent for the floating dollar, kiss and other overhead sprites. SpawnDollar uses the
	/// absolute values of its local position as half the UI width and half the UI height.
	/// </summary>
	public GameObject m_dollaranchor;
		
	public GameObject m_tutorial;

	public UILabel m_lbltutorial;
		
	public Animation m_flightfinished;
	/// <summary>
	/// The result screen opens with both the won and the lost panel under it; ShowResultScreen
	/// deactivates the one that does not apply.
	/// </summary>
	public GameObject m_resultscreen;
	public GameObject m_wonscreen;
	public GameObject m_lostscreen;
			
	public UILabel m_pointscount;
	public UILabel m_passengerscount;
	public UILabel m_flightcount;
	public UILabel m_burnoutcount;
					
	/// <summary>
	/// Airplane sprites greyed out from the end by ShowResultScreen. Indices 1 and 2 are addressed
	/// directly, so the array needs at least three entries.
	/// </summary>
	public UISprite[] m_airplanes;
		
	/// <summary>
	/// Camera child object turned on while a tutorial or the pause menu is open, and off again when
	/// they close.
	/// </summary>
	private GameObject m_camfullclose;
	
	/// <summary>
	/// Camera child object shown only while the flight info panel is up.
	/// </summary>
	private GameObject m_cambottom;

	/// <summary>
	/// Coin flip drawn again on each SpawnDollar call; for MIXED spawns it chooses between the
	/// dollar sign and the fallback sprite.
	/// </summary>
	private bool m_mixed;
		
	public UISprite m_flightinfobutton;
	public Animation m_flightInfoAnimation;
	public Animation m_welcomeAnimation;
		
	/// <summary>
	/// Reference font and atlases. Awake points their replacement at the assets for this
	/// resolution, and OnDisable clears it.
	/// </summary>
	public UIFont m_fontreference;
	public UIFont m_fontreference2;
	public UIAtlas m_ingamereference;
	public UIAtlas m_iconreference;
		
	/// <summary>
	/// True while the level runs at double speed; toggled by Speedup.
	/// </summary>
	private bool m_speedup;
	public UISprite m_speedupbutton;

	public Animation m_pauseanimation ;
		
	public GameObject m_tutorialpanel;
		
	/// <summary>
	/// The tutorial prefab instance being shown. HideTutorial, PreviousTutorial and NextTutorial
	/// destroy it.
	/// </summary>
	private GameObject m_currenttut;
		
	public GameObject m_nexttut;
	public GameObject m_prevtut;
		
	public GameObject m_cancelpopup;

		void Awake() {
			
			GameObject font, font2, ingame, icons;
			
			// Picks the asset tier by screen size. A height of 1500 or more gives UHD. Otherwise a
			// height from 768 to 1499, or a width from 1024 to 2047, gives HD, and anything else
			// gives SD. For example, 1280x720 fails the height test but passes the width test, so
			// it gets HD.
			if(Screen.height >= 1500){
				font = (GameObject)Resources.Load("Textures_Fonts/fonts/UHD_BlackA");
				font2 = (GameObject)Resources.Load("Textures_Fonts/fonts/UHD_WhiteA");
				ingame = (GameObject)Resources.Load("Textures_Fonts/Ingame_UHDA");
				icons = (GameObject)Resources.Load("Textures_Fonts/Icons_UHDA");
			}else
			if(Screen.height >= 768 && Screen.height < 1500 || Screen.width >= 1024 && Screen.width < 2048){
				font = (GameObject)Resources.Load("Textures_Fonts/fonts/HD_BlackA");
				font2 = (GameObject)Resources.Load("Textures_Fonts/fonts/HD_WhiteA");
				ingame = (GameObject)Resources.Load("Textures_Fonts/Ingame_HDA");
				icons = (GameObject)Resources.Load("Textures_Fonts/Icons_HDA");
			}else{
				font2 = (GameObject)Resources.Load("Textures_Fonts/fonts/SD_WhiteA");
				font = (GameObject)Resources.Load("Textures_Fonts/fonts/SD_BlackA");
				ingame = (GameObject)Resources.Load("Textures_Fonts/Ingame_SDA");
				icons = (GameObject)Resources.Load("Textures_Fonts/Icons_SDA");
			}
		
  			// The white font replaces m_fontreference and the black font replaces
  			// m_fontreference2.
  			m_fontreference.replacement = font2.GetComponent<UIFont>();
			m_fontreference2.replacement = font.GetComponent<UIFont>();
			m_ingamereference.replacement = ingame.GetComponent<UIAtlas>();
			m_iconreference.replacement = icons.GetComponent<UIAtlas>();

			// Starts hidden, so the first ShowHideFlightInfo call, made from ShowLevelStart,
			// slides the panel up.
			FlightInfoHidden = true;
			
			m_cambottom = GameObject.Find("/CamPivot/Main Camera/Bottom");

            m_camfullclose = GameObject.Find("/CamPivot/Main Camera/FullClose");

			// FullClose stays off until a tutorial or the pause menu turns it on.
			m_camfullclose.SetActive(false);
					
			// Other managers reach this HUD through GlobalManager.GetLevel.LevelMenu from here on.
			GlobalManager.GetLevel.LevelMenu = this;
		
			// Plays the welcome animation after 3 seconds and shows the flight info panel 5
			// seconds after that.
			StartCoroutine(ShowLevelStart());
			
			// Only the muted case is set here; when sound is on, the sprite keeps its scene-set
			// name.
			if(GlobalManager.GetSoundManager.IsMuted){
				m_mutesprite.spriteName = "bb__sound_off";	
			}
			
			// A joker event hides the whole HUD until it stops. OnDisable removes these handlers,
			// so the static events stop calling into this menu.
			PlayerManager.OnJokerEventStarted += OnJokerEventStarted;
			PlayerManager.OnJokerEventStopped += OnJokerEventStopped;
		}
		
		void OnDisable() {
			m_fontreference.replacement = null;
			m_fontreference2.replacement = null;
			m_ingamereference.replacement = null;
			m_iconreference.replacement = null;
			
			PlayerManager.OnJokerEventStarted -= OnJokerEventStarted;
			PlayerManager.OnJokerEventStopped -= OnJokerEventStopped;
		}
		
		/// <summary>
		/// Runs once from Awake; the total delay before the panel slides up is 8 seconds.
		/// </summary>
		IEnumerator ShowLevelStart() {
			yield return new WaitForSeconds(3.0f);
			
			m_welcomeAnimation.Play();
			
			yield return new WaitForSeconds(5.0f);

			ShowHideFlightInfo();
		}
		
		void OnJokerEventStarted() {
			HideIngameMenu();
		}
		
		void OnJokerEventStopped() {
			ShowIngameMenu();
		}
		
		public void ResetCamera() {
			GlobalManager.GetLevel.InputManager.ResetCamera();
		}
		
		public void PlayFlightFinished() {
			m_flightfinished.Play();
		}

		/// <summary>
		/// Both directions use one clip, flightinfo_godown: played forward from time 0 it hides the
		/// panel, and played backward from its end it shows it. Time and speed are set before Play
		/// so each direction starts from the correct end.
		/// </summary>
		public void ShowHideFlightInfo() {
			
			if(!FlightInfoHidden) {
				FlightInfoHidden = true;
				m_flightInfoAnimation["flightinfo_godown"].speed = 1;
				m_flightInfoAnimation["flightinfo_godown"].time = 0;
                m_cambottom.SetActive(false);
                m_flightinfobutton.spriteName = "arrowUp";
				m_flightInfoAnimation.Play();
			} else {
				FlightInfoHidden = false;
				m_flightInfoAnimation["flightinfo_godown"].speed = -1;
				m_flightInfoAnimation["flightinfo_godown"].time = m_flightInfoAnimation["flightinfo_godown"].length;
				m_cambottom.SetActive(true);
				m_flightinfobutton.spriteName = "arrowDown";
				m_flightInfoAnimation.Play();
				// When the autohide preference is 1 (the default if it is unset), a panel that has
				// just been shown slides back down after 5 seconds.
				if(PlayerPrefs.GetInt("autohide", 1) == 1)
					StartCoroutine(HideFlightInfoAfterSeconds(5.0f));
			}
		}
		
		IEnumerator HideFlightInfoAfterSeconds(float seconds) {
			yield return new WaitForSeconds(seconds);
			
			// Skips the toggle if the panel was already hidden in the meantime; otherwise the
			// toggle would show it again.
			if(!FlightInfoHidden)
				ShowHideFlightInfo();
		}

		/// <summary>
		/// Callers start this with StartCoroutine; the grid is repositioned 0.1 seconds later.
		/// </summary>
		public IEnumerator RepositionFlightGrid(){
			yield return new WaitForSeconds(0.1f);
			m_flightinfo.Reposition();
		}
				
		public void AddFlight(Flight f){
			// Each flight gets its own FlightInfo row under the grid, and the grid is repositioned
			// right away.
			GameObject go = NGUITools.AddChild(m_flightinfo.gameObject,(GameObject)Resources.Load("Prefabs/Menu/FlightInfo"));
			go.GetComponent<FlightInfo>().SetFlight(f);
			m_flightinfo.Reposition();
		}

		public void SetScoreText(bool animated,int score){
			
			if(!animated){
				ScoreLabel.text = score.ToString();
				m_currentscore = score;
				m_achievedscore = score;
			}else{
				// The count-up starts from the number the label currently shows, so the label must
				// hold a plain integer; Convert.ToInt32 throws on any other text.
				m_currentscore = Convert.ToInt32(ScoreLabel.text);
				m_achievedscore = score;
				// The per-second rate equals the whole difference, so the count-up lasts about one
				// second. For example, going from 100 to 400 adds 300 per second. When the score
				// drops, current is already at or above the target, so Update shows the target on
				// its first frame.
				m_animationfactor = m_achievedscore - m_currentscore;
				m_animationstarted = true;
			}
		}
	
		public void ShowTutorialBlog(){
			// Opens the pause menu before the tutorial, so the game is paused while the last
			// tutorial is shown.
			PauseGame();
			GlobalManager.GetTutorial.ShowLastTutorial();
		}
		
		public void ShowTutorial(TutorialType t){
			// The prefab name is the tutorial type in lower case, for example TUT_QUEUE loads
			// Prefabs/Tutorial/tut_queue. The same lower-case name is also the localization key
			// for the label.
			m_currenttut = (GameObject)Instantiate(Resources.Load("Prefabs/Tutorial/" + t.ToString().ToLower()));
			
			// The prefab's world position, rotation and scale are read before reparenting and
			// reapplied as local values, so the prefab's own transform becomes its layout inside
			// the tutorial panel.
			Vector3 position = m_currenttut.transform.position;
			Quaternion rotation = m_currenttut.transform.rotation;
			Vector3 scale = m_currenttut.transform.localScale;
			
			m_currenttut.transform.parent = m_tutorialpanel.transform;
			m_currenttut.transform.localScale = scale;
			m_currenttut.transform.localPosition = position;
			m_currenttut.transform.localRotation = rotation;
			
			m_camfullclose.SetActive(true);
						
			m_lbltutorial.text = Localization.instance.Get(t.ToString().ToLower());
			
			// The next button is hidden on the last tutorial and the previous button on the first.
			if(!GlobalManager.GetTutorial.IsLastTutorial()) {
				m_nexttut.SetActive(true);
			}else{
				m_nexttut.SetActive(false);
			}
			
			if(!GlobalManager.GetTutorial.IsFirstTutorial()) {
				m_prevtut.SetActive(true);
			}else{
				m_prevtut.SetActive(false);
			}
			
			m_tutorial.SetActive(true);
		}
		
		/// <summary>
		/// Closes the tutorial, unpauses the level and then chains a follow-up based on the
		/// tutorial just closed. Patience leads straight to piano, and passenger-leaving leads to
		/// speedup. Flight info, zoom pinch, two-click, queue and doubletap each schedule the next
		/// tutorial 20 seconds later.
		/// </summary>
		public void HideTutorial() {
			m_camfullclose.SetActive(false);
			m_tutorial.SetActive(false);
			
			Destroy(m_currenttut);
			
			GlobalManager.GetLevel.Unpause();
			
			// Cleared before the follow-up tutorials below are requested.
			GlobalManager.GetTutorial.IsShowing = false;
			
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_PATIENCE)
				GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_PIANO);
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_PASSENGER_LEAVING)
				GlobalManager.GetTutorial.ShowTutorial(TutorialType.TUT_SPEEDUP);
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_FLIGHTINFO)
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_ZOOM_PINCH,20.0f));
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_ZOOM_PINCH)
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_CAMERA_RESET,20.0f));
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_TWO_CLICK)
				StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_QUEUE,20.0f));
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_QUEUE)
                StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_DOUBLETAP, 20.0f));
			if(GlobalManager.GetTutorial.CurrentType == TutorialType.TUT_DOUBLETAP)
                StartCoroutine(GlobalManager.GetTutorial.ShowTutorialAfterSeconds(TutorialType.TUT_PAUSE_BUTTON, 20.0f));
		}
		
		public void PreviousTutorial() {
			// Only destroys the shown prefab; choosing and showing the neighbouring tutorial is
			// left to GetTutorial.
			Destroy(m_currenttut);
			GlobalManager.GetTutorial.PreviousTutorial();
		}
		
		public void NextTutorial() {
			Destroy(m_currenttut);
			GlobalManager.GetTutorial.NextTutorial();
		}

		/// <summary>
		/// Projects a point one unit above the given position to screen pixels, then maps it into
		/// the anchor's space: x runs from 0 to 2|x| and y from -2|y| to 0. For example, with the
		/// anchor at (-512, 384) and a 1024x768 camera, screen point (512, 384) maps to (512,
		/// -384). DOLLAR, or MIXED when the coin flip is heads, spawns a dollar sign. KISS spawns a
		/// kiss, and anything else, including MIXED on tails, spawns the bla prefab at a larger
		/// scale.
		/// </summary>
		public void SpawnDollar(Vector3 position,OverheadSpawn spawn){
			m_mixed = UnityEngine.Random.Range(0,2) == 1;
			position.y++;
			Vector3 uiposition = Camera.main.WorldToScreenPoint(position);
			uiposition.x = (uiposition.x/Camera.main.pixelWidth) * (Mathf.Abs(m_dollaranchor.transform.localPosition.x) * 2);
			uiposition.y = (Mathf.Abs(m_dollaranchor.transform.localPosition.y) * 2 * -1) 
					+ (uiposition.y/Camera.main.pixelHeight) * (Mathf.Abs(m_dollaranchor.transform.localPosition.y) * 2);
			uiposition.z = 0;
			if(spawn == OverheadSpawn.DOLLAR 
				|| (spawn == OverheadSpawn.MIXED && m_mixed)){
				GameObject go = NGUITools.AddChild(m_dollaranchor,(GameObject)Resources.Load("Prefabs/Elements/Dollarsign"));
				go.transform.localPosition = uiposition;
				go.transform.localScale = new Vector3(40,40,0);
			}else if(spawn == OverheadSpawn.KISS){
				GameObject go = NGUITools.AddChild(m_dollaranchor,(GameObject)Resources.Load("Prefabs/Elements/Kiss"));
				go.transform.localPosition = uiposition;
				go.transform.localScale = new Vector3(40,40,0);
			}else{
				GameObject go = NGUITools.AddChild(m_dollaranchor,(GameObject)Resources.Load("Prefabs/Elements/bla"));
				go.transform.localPosition = uiposition;
				go.transform.localScale = new Vector3(87,87,0);
			}
		}
		
		/// <summary>
		/// Shows the cop button, makes it clickable and adds a blinking effect on the first
		/// UISprite found on it or its children. CallCop removes the click and the blink, and
		/// CopEnded hides the button.
		/// </summary>
		public void SetCopButtonActive(){
			m_cop.SetActive(true);
			m_cop.collider.enabled = true;
			BlinkingButton b = m_cop.AddComponent<BlinkingButton>();
			b.m_background = m_cop.GetComponentInChildren<UISprite>();
		}
		
		/// <summary>
		/// Same setup as SetCopButtonActive, for the repair button; CallEngineer and RepairEnded
		/// undo it.
		/// </summary>
		public void SetRepairButtonActive(){
			m_repair.SetActive(true);
			m_repair.collider.enabled = true;
			BlinkingButton b = m_repair.AddComponent<BlinkingButton>();
			b.m_background = m_repair.GetComponentInChildren<UISprite>();
		}
		
		public void SetButtonsInactive(){
			m_cop.SetActive(false);
			m_repair.SetActive(false);
		}
		
		public void ClearIcons(){
			for(int i = 0; i < m_icons.Length; i++){
				// The sprite name "empty" blanks a slot.
				m_icons[i].spriteName = "empty";
			}
			
			m_duty.spriteName = "empty";
		}
		
		public void SetRandomIcon(FlightLuggage fl){
			m_icons[0].spriteName = CalculateSpritename(fl.Type.ToString(),fl.ColorIndex);
            m_icons[0].MakePixelPerfect();
		}

		/// <summary>
		/// Fills each slot from the list by index. A slot past the end of the list makes the list
		/// indexer throw ArgumentOutOfRangeException, which is caught and shows "empty" in that
		/// slot. Luggage that is already collected is drawn at half alpha.
		/// </summary>
		public void SetIcons(List<FlightLuggage> ll,bool duty){
			for(int i = 0;i < m_icons.Length;i++){
				try{
					m_icons[i].spriteName = CalculateSpritename(ll[i].Type.ToString(),ll[i].ColorIndex);
                    m_icons[i].MakePixelPerfect();
					if(ll[i].collected)
						m_icons[i].alpha = 0.5f;
					else
						m_icons[i].alpha = 1;
				}catch(ArgumentOutOfRangeException){
					m_icons[i].spriteName = "empty";
				}
			}
			
			// A false duty flag leaves the duty sprite as it was.
			if(duty){
				m_duty.spriteName = "zollIcon";
                m_duty.MakePixelPerfect();
			}
			
		}
		
		/// <summary>
		/// Builds the type name in lower case, a dot and the colour index plus one; for example,
		/// type name "Case" with index 2 gives "case.3".
		/// </summary>
		private string CalculateSpritename(string type,int index){
            index++;
			return type.ToLower() + "." + index;
		}
		
		/// <summary>
		/// Toggles pause with one clip, pausemenu_godown. Unpausing plays it forward from 0 and
		/// closes both popups. Pausing plays it backward from its end and opens the pause popup.
		/// FullClose follows the pause state.
		/// </summary>
		public void PauseGame(){
			if(GlobalManager.GetLevel.IsPaused){
				GlobalManager.GetLevel.Unpause();
				m_pauseanimation["pausemenu_godown"].time = 0;
				m_pauseanimation["pausemenu_godown"].speed = 1;
                m_pausepopup.SetActive(false);
                m_cancelpopup.SetActive(false);
				m_pauseanimation.Play();
				m_camfullclose.SetActive(false);
			}else{
				GlobalManager.GetLevel.Pause();
				m_pauseanimation["pausemenu_godown"].time = m_pauseanimation["pausemenu_godown"].length;
				m_pauseanimation["pausemenu_godown"].speed = -1;
				m_pauseanimation.Play();
                m_pausepopup.SetActive(true);
				m_camfullclose.SetActive(true);	
			}
		}
		
		/// <summary>
		/// The IsPaused check means this only ever pauses the game, since PauseGame would unpause a
		/// game that is already paused.
		/// </summary>
		void OnApplicationPause() {
			if(!GlobalManager.GetLevel.IsPaused)
				PauseGame();	
		}
            
		public void SwitchMute(){
			if(GlobalManager.GetSoundManager.IsMuted){
				m_mutesprite.spriteName = "bb__sound_normal";
				GlobalManager.GetSoundManager.UnMute();
			}else{
					m_mutesprite.spriteName = "bb__sound_off";
					GlobalManager.GetSoundManager.Mute();
			}
		}

		/// <summary>
		/// Toggles the global speed between 1 and 2. It adds a WobblingButton to the button's
		/// parent while sped up and destroys it when the speed returns to normal.
		/// </summary>
		public void Speedup(){
			if(m_speedup){
				GlobalManager.GetLevel.GlobalSpeed = 1.0f;
				m_speedup = false;
				Destroy(m_speedupbutton.gameObject.transform.parent.gameObject.GetComponent<WobblingButton>());
			}else{
				GlobalManager.GetLevel.GlobalSpeed = 2.0f;
				m_speedup = true;
				m_speedupbutton.gameObject.transform.parent.gameObject.AddComponent<WobblingButton>();
			}
		}
		
		public void SetFlight(string departure, int passengers){
		}
		
		public void CallEngineer() {
			// Disabling the collider and removing the blink mean further taps do nothing;
			// RepairEnded later hides the button.
			m_repair.collider.enabled = false;
			Destroy (m_repair.GetComponent<BlinkingButton> ());
			GlobalManager.GetLevel.Players.SpawnEngineer();
		}

		public void CallCop() {
			// Same pattern as CallEngineer: the button stops responding, and CopEnded hides it
			// later.
			m_cop.collider.enabled = false;
			Destroy (m_cop.GetComponent<BlinkingButton> ());
			GlobalManager.GetLevel.Players.SpawnCop ();
		}

		public void CopEnded() {
			m_cop.SetActive(false);
		}
		
		public void RepairEnded() {
			m_repair.SetActive(false);
		}
		
		/// <summary>
		/// Coroutine. After 2 seconds it hides the HUD, fills the result labels, greys out
		/// airplanes and shows the result screen with the matching panel. A win also runs the
		/// smuggling achievement check and marks the level finished.
		/// </summary>
		public IEnumerator ShowResultScreen(bool won){
			yield return new WaitForSeconds(2.0f);
			HideIngameMenu();
			
			LevelProgressManager.Goal g = GlobalManager.GetGameProgress.CurrentGoal;
			
			m_pointscount.text = GlobalManager.GetGameProgress.Score.ToString();
			m_passengerscount.text = GlobalManager.GetSavemanager.GetLevelPassengerCount().ToString();
			m_flightcount.text = GlobalManager.GetSavemanager.GetLevelFlightCount().ToString();
			// Shows goal progress as have/should, for example 2/5.
			m_burnoutcount.text = g.HaveNumber.ToString() + "/" + g.ShouldNumber.ToString();
			
			// Greys out airplanes from the end, one for each counted goal point, all of them from
			// 3 impatient passengers on. A score of 0, or above 3, leaves the sprites as they are.
			switch(g.Type == LevelProgressManager.GoalType.PERSONS_IMPATIENT ? Math.Min(g.HaveNumber, 3) : g.HaveNumber){
			case 1:
				m_airplanes[2].spriteName = "airplane-greyed";
				break;
			case 2:
				m_airplanes[2].spriteName = "airplane-greyed";
				m_airplanes[1].spriteName = "airplane-greyed";
				break;
			case 3:
				foreach(UISprite s in m_airplanes)
					s.spriteName = "airplane-greyed";
				break;	
			}
			
			m_resultscreen.SetActive(true);
			
			if(won){
				
				GlobalManager.Achievements.Checkfornosmuggle();
				
				m_lostscreen.SetActive(false);
				
				GlobalManager.GetSavemanager.SetLevelFinished();
			}else{
				m_wonscreen.SetActive(false);
			}	
		}
		
		public void BackToMenu(){
            // Hides the pause popup, and the loading screen covers the hidden HUD. The level is
            // unpaused if needed before it returns to the menu.
            m_pausepopup.SetActive(false); 
            ShowLoadingScreen(true);
            if (GlobalManager.GetLevel.IsPaused) {
                GlobalManager.GetLevel.Unpause();
            }
			GlobalManager.GetLevel.BackToMenu();
		}

        public void ShowCancelPopup() {
            
            m_cancelpopup.SetActive(true);
        }

        public void CancelNo() {
            // PauseGame unpauses a paused game, which also closes the cancel popup.
            PauseGame();
        }

        public void CancelYes() {
            BackToMenu();
        }
		
		public void RestartLevel(){
            // The level is unpaused first if needed, then restarted.
            if (GlobalManager.GetLevel.IsPaused) {
                GlobalManager.GetLevel.Unpause();
            }
			GlobalManager.GetLevel.RestartLevel();
		}
		
		/// <summary>
		/// Saves the total score first. Levels advance within the current airport until index
		/// GetLevelCount() - 1. After that, the completed airport grants the achievement matching
		/// its name (0 to 4). Every airport except the one granting achievement 4 stores the next
		/// airport's name as CurrentNotice before the game returns to the menu.
		/// </summary>
		public void NextLevel(){
			GlobalManager.GetGameProgress.Save();
			if(GlobalManager.GetSavemanager.CurrentLevel < GlobalManager.GetSavemanager.GetLevelCount()-1){
				GlobalManager.GetSavemanager.CurrentLevel++;
				GlobalManager.GetLevel.NextLevel();
			}else{
					//Complete airport
					if(GlobalManager.GetSavemanager.GetAirport().name == "Sylt")
						GlobalManager.Achievements.GrantAchievement(0);
					else
					 if(GlobalManager.GetSavemanager.GetAirport().name == "Savonlinna")
						GlobalManager.Achievements.GrantAchievement(1);
					else
						if(GlobalManager.GetSavemanager.GetAirport().name == "Princess Juliana")
						GlobalManager.Achievements.GrantAchievement(2);
					else
						if(GlobalManager.GetSavemanager.GetAirport().name == "Phi Phi Island")
						GlobalManager.Achievements.GrantAchievement(3);
					else
						if(GlobalManager.GetSavemanager.GetAirport().name == "Maastricht Aachen")
						GlobalManager.Achievements.GrantAchievement(4);
					
					if(GlobalManager.GetSavemanager.GetAirport().name != "Maastricht Aachen")
						GlobalManager.GetSavemanager.CurrentNotice = GlobalManager.GetSavemanager.GetNextAirport().name;
					
					BackToMenu();
			}
		}
		
		public void ShowIngameMenu(){
			foreach(GameObject go in m_uianchors){
				go.SetActive(true);
			}
		}
		
		public void HideIngameMenu(){
			foreach(GameObject go in m_uianchors){
				go.SetActive(false);
			}
		}
		
		/// <summary>
		/// Shows the global loading screen, hiding the HUD first when asked.
		/// </summary>
		public void ShowLoadingScreen(bool hideingame){
			if(hideingame)
				HideIngameMenu();
			GlobalManager.GOLoadingScreen.SetActive(true);
		}
		
		public void HideLoadingScreen(bool showingame){
			if(showingame)
				ShowIngameMenu();
			// Does nothing to the loading screen if that object is missing.
			if(GlobalManager.GOLoadingScreen != null)
				GlobalManager.GOLoadingScreen.SetActive(false);
		}

		// Update is called once per frame
		void Update () {			
			if(m_animationstarted){
				// Stops once the count reaches the target; the last step ends on it, and a lower
				// target is shown at once.
				if(m_currentscore >= m_achievedscore){
					m_animationstarted = false;
					ScoreLabel.text = Convert.ToInt32(m_achievedscore).ToString();
				}else{
					m_currentscore = Math.Min(m_currentscore + m_animationfactor * Time.deltaTime, m_achievedscore);
					ScoreLabel.text = Convert.ToInt32(Mathf.Round(m_currentscore)).ToString();
				}
			}
            // Debug builds add timeScale / deltaTime each frame and, once every updateinterval
            // seconds, store the rounded average in actualframes. For example, 30 frames at 60 fps
            // in 0.5 seconds add up to 1800, which gives 60.
            if (Debug.isDebugBuild) {
                timeleft -= Time.deltaTime;
                accum += Time.timeScale / Time.deltaTime;
                ++frames;

                if (timeleft <= 0.0) {
                    actualframes = Mathf.Round(accum / frames);
                    timeleft = updateinterval;

                    accum = 0.0F;
                    frames = 0;
                }
            }

		}

        float accum = 0; // FPS accumulated over the interval
        float frames = 0; // Frames drawn over the interval
        /// <summary>
        /// Starts at 0, so the first debug frame closes an interval of one frame.
        /// </summary>
        float timeleft; // Left time for current interval
        /// <summary>
        /// The last averaged frame rate; Update is the only place that writes it.
        /// </summary>
        float actualframes { get; set; }


        /// <summary>
        /// Pause popup shown by PauseGame while the game is paused, and hidden on unpause and by
        /// BackToMenu.
        /// </summary>
        public GameObject m_pausepopup;
    }
