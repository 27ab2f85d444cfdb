using UnityEngine;

/// <summary>
/// Tags a level object with the kind of extra it provides.
/// </summary>
public class LevelExtra : MonoBehaviour
{
	public enum Extra
	{
		PIANO,
		DUTY,
		CART,
		BIN,
		TOILET,
		INFOSTATION,
		DRIVER,
		WATER,
		VIOLINIST,
		WALKABLE_BELT,
        AQUARIUM
	}
	
	public Extra Type;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
