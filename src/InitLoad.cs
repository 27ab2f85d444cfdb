using UnityEngine;
using System.Collections;

public class InitLoad : MonoBehaviour {
	/// <summary>
	/// The "load" scene only passes on: it loads the scene GlobalManager.SceneToLoad names.
	/// </summary>
	void Start () {
		Application.LoadLevelAsync(GlobalManager.SceneToLoad);
	}
}
