/*
 * Spins the sky two degrees per unit of TimeScript.currentTime and, unless dontFindPlayer is set,
 * keeps it centred on the object named Player.
 */
using UnityEngine;

public class SkyScript : MonoBehaviour
{
	public bool dontFindPlayer = false;
	
	Transform player;

	void Start ()
	{
		if (dontFindPlayer == false)
		{
			player = GameObject.Find("Player").transform;
		}
	}

	void Update ()
	{
		transform.eulerAngles = new Vector3(270, 0, TimeScript.currentTime * 2);

		if (dontFindPlayer == false)
		{
			transform.position = player.position;
		}
	}
}
