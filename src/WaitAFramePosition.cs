/*
 * Waits two frames, then pins the object to thePos on every later frame.
 */
using UnityEngine;

public class WaitAFramePosition : MonoBehaviour
{
	public Vector3 thePos;

	int frames = 2;

	void Start ()
	{
	
	}

	void Update ()
	{
		if (frames > 0)
		{
			frames --;
		}
		else
		{
			transform.position = thePos;
		}
	}
}
