using UnityEngine;

/// <summary>
/// The crystal: crystalID counts the crystals taken, each with its own player and crystal spawn.
/// </summary>
public class CrystalScript : MonoBehaviour
{
	public GameObject[] playerSpawns;
	public GameObject[] crystalSpawns;

	public int crystalID = 0;

	[HideInInspector]
	public Vector3 pos;

	void Start ()
	{
		pos = crystalSpawns[crystalID].transform.position;
	}

	void Update ()
	{
		// After a win PlayerScript moves the crystal itself.
		if (TimeScript.playing)
		{
			transform.position = pos;
		}
	}
}
