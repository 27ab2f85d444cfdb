// Stand-in for NGUI's Localization: reads the "English" strings file (one "key = value" a line) from Resources.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization s_instance;
	Dictionary<string, string> m_strings;

	public static Localization instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("Localization");
				go.AddComponent<Localization>(); // Awake makes it the instance
				Object.DontDestroyOnLoad(go);
			}
			return s_instance;
		}
	}

	void Awake()
	{
		if (s_instance == null) s_instance = this;
	}

	public string Get(string key)
	{
		if (m_strings == null) Load();
		string value;
		return key != null && m_strings.TryGetValue(key, out value) ? value : key;
	}

	void Load()
	{
		m_strings = new Dictionary<string, string>();
		// Always the English file, whatever language is chosen elsewhere; NGUI loads the file of
		// its current language.
		TextAsset asset = Resources.Load("English") as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Localization: Resources/English not found");
			return;
		}
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.TrimEnd('\r').TrimStart('\uFEFF');
			int split = line.IndexOf(" = ");
			if (split < 0) continue;
			m_strings[line.Substring(0, split).Trim()] = line.Substring(split + 3);
		}
	}
}
