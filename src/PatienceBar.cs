/*
 * Draws a patience bar and status icons over this object's screen position, based on the Player
 * component on the same object. Start loads the textures from Resources and caches the Player.
 * Update starts or stops a blink coroutine when progress crosses 20. OnGUI draws each frame from
 * the progress, start value and blink flag that other code sets through Progress, StartingValue
 * and Show.
 */
using UnityEngine;
using System.Collections;

public class PatienceBar : MonoBehaviour
{

	float m_progress = 100;

	/// <summary>
	/// Write-only. A value of 20 or less starts blinking on the next Update.
	/// </summary>
	public float Progress {
		set {
			this.m_progress = value;
		}
	}

	bool m_showing;

	public bool Show {
		set {
			m_showing = value;
		}
	}

	float m_start = 100;

	public float StartingValue {
		set {
			this.m_start = value;
		}
	}


	Texture m_greenbar;
	Texture m_emptybar;
	Texture m_duty;
	Texture m_wc;
	Texture m_garbage;
	Texture m_drink;
	Texture m_pickup;
	Texture m_cart;
	Texture m_sick;
	Texture m_patienceback;
	Player player;

	// Use this for initialization
	void Start ()
	{
		player = gameObject.GetComponent<Player> ();
		m_duty = (Texture)Resources.Load ("Textures/zoll");
		m_wc = (Texture)Resources.Load ("Textures/wc");
		m_garbage = (Texture)Resources.Load ("Textures/garbage");
		m_greenbar = (Texture)Resources.Load ("Textures/patienceBAR_Green");
		m_emptybar = (Texture)Resources.Load ("Textures/patienceBAR");
		m_drink = (Texture)Resources.Load ("Textures/drink");
		m_pickup= (Texture)Resources.Load ("Textures/pickup");
		m_cart = (Texture)Resources.Load ("Textures/cart");
		m_sick = (Texture)Resources.Load ("Textures/doctor");
		m_patienceback = (Texture)Resources.Load ("Textures/patienceBack30");
		m_current = new Rect (0, 0, 0, 22);
		m_currentcolor = new Color (1, 1, 1);
	}

	/// <summary>
	/// Flips m_blinking every half second until stopped. m_shouldblink keeps Update from starting a
	/// second copy.
	/// </summary>
	IEnumerator Blink ()
	{
		m_shouldblink = true;
		while (true) {
			yield return new WaitForSeconds (0.5f);
			m_blinking = !m_blinking;
		}
	}

	void Update ()
	{
		if (m_progress <= 20 && !m_shouldblink) {
			StartCoroutine ("Blink");
		}

		if (m_progress > 20 && m_shouldblink) {
			StopBlinking ();
		}
	}

	/// <summary>
	/// If called while progress is 20 or less, this stops the blink but leaves m_shouldblink set,
	/// so Update will not restart it.
	/// </summary>
	public void StopBlinking ()
	{
		if (m_progress > 20) {
			m_shouldblink = false;
		}

		StopCoroutine ("Blink");
		m_blinking = false;
	}

	Rect m_current;
	bool m_shouldblink;
	bool m_blinking;
	Color m_currentcolor;

	void OnGUI ()
	{

		if (m_showing && !GlobalManager.GetLevel.IsPaused && !GlobalManager.GetLevel.IsExiting) {

			
			// Screen y counts up from the bottom while GUI y counts down from the top, hence
			// Screen.height - v3.y below.
			Vector3 v3 = Camera.main.WorldToScreenPoint (transform.position);

			// Every icon uses the same rect 50 px above the point, so a later icon draws over an
			// earlier one.
			if (player.DutyLeaving) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_duty);
			}

			if (player.Pickup && player.IsCarryingBag) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_pickup);
			}

			if (player.NeedsCart && !player.HasCart) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_cart);
			}

			if (player.HasGarbage) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_garbage);
			}
			if (player.MustPee) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_wc);
			}
			if (player.MustDrink) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_drink);
			}
			
			
			if (player.Sick) {
				GUI.DrawTexture (new Rect (v3.x - 20, Screen.height - v3.y - 50f, 40, 40), m_sick);
			}

			
			m_current.x = v3.x - 20;
			m_current.y = Screen.height - v3.y - 10;
			
			if (m_progress > 0) {
				// Scales 40 px by progress over start. For example, start 100 and progress 50 give
				// 20 px. At 0 or below, the full width is drawn with the empty texture.
				m_current.width = (40 / m_start) * m_progress;
			} else {
				m_current.width = 40;
			}
			
			GUI.DrawTexture (new Rect (m_current.x, m_current.y, 40, m_current.height), m_patienceback);
			
			
			Color temp = GUI.color;
			GUI.color = m_currentcolor;
			// While m_blinking is true the fill is skipped and only the background shows.
			if (!m_blinking) {
				if (m_progress > 0) {
					GUI.DrawTexture (m_current, m_greenbar);
				} else {
					GUI.DrawTexture (m_current, m_emptybar);
				}
			}
			GUI.color = temp;
			

		}
	}
}
