/*
 * Plays background music, a looping ambience track and one-shot effects through three AudioSources
 * added to this GameObject, and keeps volume and mute state in PlayerPrefs. Initialize must run
 * first, since most methods use the sources it creates. Stored volumes are unscaled values, and
 * each source applies its own factor: 0.5 for music, 0.8 for ambience and 0.9 for effects. Effect
 * clips are loaded by LoadSFXFiles and released by UnloadSFXFiles, while PlayMusic loads music
 * clips when they are needed.
 */
using UnityEngine;
using System;

public class SoundManager : MonoBehaviour {
  public enum Music {
    TITLE,
    TITLE_2,
    PIANO,
    VIOLIN,
    SYLT,
    JULIANA,
    PHIPHI,
    COLOGNE,
    POLONAISE,
    WAGON
  }
  public enum SFX {
    LITTLE_JET_LAND,
    MEDIUM_JET_LAND,
    MEDIUM_JET_LAND_2,
    ALARM_BELT_JAMMED,
    LUGGAGE_PICKUP,
    REPAIR,
    BELT_STARTING,
    WON,
    LOST,
    LUGGAGE_SPAWNED,
    COUNT_POINTS,
    CHAMPAGNER,
    COIN_IN_HAT,
    BAGSTEAL,
    GARBAGE,
    WC,
    SODA,
    DOLLAR,
    DUTY_ALARM,
    KISS
  };

  private AudioSource m_musicSource;
  private AudioSource m_atmosource;
  private AudioSource m_sfxsource;

  /// <summary>
  /// Indexed by the SFX enum's integer value; it is null until LoadSFXFiles runs and again after
  /// UnloadSFXFiles.
  /// </summary>
  private AudioClip[] m_sfx;
  private AudioClip m_music;

  private bool m_ismuted = false;

  // ====================================================================
  // Misc
  // ====================================================================
  public bool IsInitialized { get; private set; }

  public void Initialize() {
    m_musicSource = gameObject.AddComponent<AudioSource>();
    m_musicSource.priority = 128;
    m_musicSource.loop = true;
    // Prefs hold the unscaled setting, so a stored 0.6 gives a music source volume of 0.3.
    m_musicSource.volume = PlayerPrefs.GetFloat("musicvolume", 1.0f) * 0.5f;
    m_musicSource.playOnAwake = false;

    m_atmosource = gameObject.AddComponent<AudioSource>();
    m_atmosource.priority = 100;
    m_atmosource.loop = true;
    // The ambience source starts from the "sfxvolume" setting, while Mute and UnMute use a
    // separate "atmovolume" key for it.
    m_atmosource.volume = PlayerPrefs.GetFloat("sfxvolume", 1.0f) * 0.8f;
    m_atmosource.playOnAwake = false;

    m_sfxsource = gameObject.AddComponent<AudioSource>();
    m_sfxsource.priority = 128;
    m_sfxsource.loop = false;
    m_sfxsource.volume = PlayerPrefs.GetFloat("sfxvolume", 1.0f) * 0.9f;
    m_sfxsource.playOnAwake = false;

    // Muting after the volumes are set lets Mute save them back to prefs before it sets the
    // sources to zero.
    if(PlayerPrefs.GetInt("ismuted", 0) == 1)
      Mute();

    IsInitialized = true;
  }
  // ====================================================================
  public void LoadSFXFiles() {
    m_atmosource.clip = (AudioClip)Resources.Load("SFX/" + "atmo");
    // Sized from the enum so each value has a slot. A clip is loaded by its lower-cased name, so
    // DUTY_ALARM loads "SFX/duty_alarm", and a missing file leaves that slot null.
    m_sfx = new AudioClip[Enum.GetValues(typeof(SFX)).Length];
    string path = string.Empty;
    foreach(SFX type in Enum.GetValues(typeof(SFX))) {
      path = "SFX/" + type.ToString().ToLower();
      m_sfx[(int)type] = (AudioClip)Resources.Load(path);
    }
  }
  // ====================================================================
  public void UnloadSFXFiles() {
    m_sfx = null;
    m_atmosource.clip = null;
    // The references are dropped first so that UnloadUnusedAssets can free the clips.
    Resources.UnloadUnusedAssets();
  }
  // ====================================================================
  public void SetMusicVolume(float volume) {
    // While muted the call is ignored, so UnMute restores the volumes saved when Mute ran.
    if(!m_ismuted) {
      m_musicSource.volume = volume * 0.5f;
    }
  }
  // ====================================================================
  public void SetSFXVolume(float volume) {
    if(!m_ismuted) {
      m_atmosource.volume = volume * 0.8f;
      m_sfxsource.volume = volume * 0.9f;
    }
  }

  // ====================================================================
  // Background Music
  // ====================================================================
  public bool IsBackgroundmusicPlaying() {
    // Returns false before Initialize has run or before any music has been chosen.
    if(m_musicSource == null || m_music == null)
      return false;
    return m_musicSource.isPlaying;
  }
  // ====================================================================
  public void PlayMusic(Music music) {
    // stop previous music
    if(IsBackgroundmusicPlaying()) {
      m_musicSource.Stop();
      m_musicSource.clip = null;
      // The source's clip is cleared and unreferenced assets are unloaded before the next track
      // loads.
      Resources.UnloadUnusedAssets();
    }
    // load new music
    switch(music) {
      case Music.PIANO:
        m_music = (AudioClip)Resources.Load("Music/piano");
        break;
      case Music.TITLE:
        m_music = (AudioClip)Resources.Load("Music/title");
        break;
      case Music.TITLE_2:
        m_music = (AudioClip)Resources.Load("Music/title2");
        break;
      case Music.VIOLIN:
        m_music = (AudioClip)Resources.Load("Music/violin");
        break;
      case Music.JULIANA:
        m_music = (AudioClip)Resources.Load("Music/juliana");
        break;
      case Music.SYLT:
        m_music = (AudioClip)Resources.Load("Music/sylt");
        break;
      case Music.PHIPHI:
        m_music = (AudioClip)Resources.Load("Music/phiphi");
        break;
      case Music.COLOGNE:
        // Random.Range with int bounds excludes the upper bound, so it returns 0 or 1 and each of
        // the two tracks is picked about half the time.
        m_music = UnityEngine.Random.Range(0,2) == 1 ? (AudioClip)Resources.Load("Music/cologne") : (AudioClip)Resources.Load("Music/cologne2");
        break;
      case Music.POLONAISE:
        m_music = (AudioClip)Resources.Load("Music/polonaise_clap");
        break;
      case Music.WAGON:
        m_music = UnityEngine.Random.Range(0, 2) == 1 ? (AudioClip)Resources.Load("Music/karnevalswagen3") : (AudioClip)Resources.Load("Music/karnevalswagen4");
        break;
      default:
        m_music = (AudioClip)Resources.Load("Music/title");
        break;
    }
    m_musicSource.clip = m_music;
    m_musicSource.Play();
  }
  // ====================================================================
  public void AdjustBackgroundVolume(float volume) {
    if(!m_ismuted) {
      // Unlike SetMusicVolume, the value is applied as given, without the 0.5 factor.
      m_musicSource.volume = volume;
    }
  }
  // ====================================================================
  public void StopMusic() {
    if(IsBackgroundmusicPlaying()) {
      m_musicSource.Stop();
    }
  }

  // ====================================================================
  // SFX
  // ====================================================================
  public void PlaySFX(SFX s) {
    if(m_sfxsource == null || m_sfx == null)
      return;
    // Slots whose file was not found are skipped without a sound.
    if(m_sfx[(int)s] != null) {
      m_sfxsource.PlayOneShot(m_sfx[(int)s]);
    }
  }

  // ====================================================================
  // Atmo
  // ====================================================================
  public void PlayAtmo() {
    m_atmosource.Play();
  }
  // ====================================================================
  public void StopAtmo() {
    m_atmosource.Stop();
  }
  
  // ====================================================================
  // Mute
  // ====================================================================
  public void Mute() {
    PlayerPrefs.SetInt("ismuted", 1);
    m_ismuted = true;
    // Dividing by each factor stores the unscaled setting, so a music source at 0.3 saves 0.6; the
    // ambience value goes to "atmovolume".
    PlayerPrefs.SetFloat("musicvolume", m_musicSource.volume / 0.5f);
    PlayerPrefs.SetFloat("atmovolume", m_atmosource.volume / 0.8f);
    PlayerPrefs.SetFloat("sfxvolume",  m_sfxsource.volume / 0.9f);
    m_atmosource.volume = 0.0f;
    m_musicSource.volume = 0.0f;
    m_sfxsource.volume = 0.0f;
  }
  // ====================================================================
  public void UnMute() {
    PlayerPrefs.SetInt("ismuted", 0);
    m_ismuted = false;
    // Restores from prefs and reapplies each factor; 1.0 is used for any key that was never saved.
    m_atmosource.volume = PlayerPrefs.GetFloat("atmovolume", 1.0f) * 0.8f;
    m_musicSource.volume = PlayerPrefs.GetFloat("musicvolume", 1.0f) * 0.5f;
    m_sfxsource.volume = PlayerPrefs.GetFloat("sfxvolume", 1.0f) * 0.9f;
  }
  // ====================================================================
  public bool IsMuted { get { return m_ismuted; } }
}
