/*
 * Builds a bare sound manager on a new GlobalManager object and checks how saved music and SFX
 * volumes and the mute flag become source volumes across a Restart.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	static AudioSource[] NewSoundManager(out SoundManager sound)
	{
		GameObject go = new GameObject("GlobalManager");
		sound = go.AddComponent<SoundManager>();
		sound.Initialize();
		return go.GetComponentsInChildren<AudioSource>(true);
	}

	[Fact]
	public void Mute_is_remembered_by_the_next_start_and_unmute_brings_the_saved_volumes_back()
	{
		PlayerPrefs.SetFloat("musicvolume", 0.6f);
		PlayerPrefs.SetFloat("sfxvolume", 0.5f);
		SoundManager sound;
		AudioSource[] sources = NewSoundManager(out sound);
		// With 0.6 and 0.5 saved, the three sources start at 0.3, 0.4 and 0.45; UnMute must bring
		// back exactly these values.
		Assert.Equal(new[] { 0.3f, 0.4f, 0.45f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });

		sound.Mute();
		Assert.All(sources, s => Assert.Equal(0f, s.volume));

		Restart();
		sources = NewSoundManager(out sound);
		Assert.True(sound.IsMuted);
		Assert.All(sources, s => Assert.Equal(0f, s.volume));
		sound.UnMute();
		Assert.Equal(new[] { 0.3f, 0.4f, 0.45f }, new[] { sources[0].volume, sources[1].volume, sources[2].volume });
	}
}
