using UnityEngine;

/// <summary>
/// A floor button: its doors stand open while anything stands on it and close the first frame
/// nothing does.
/// </summary>
public class ButtonScript : MonoBehaviour
{
	public GameObject[] doors;

	bool pressed = false;

	/// <summary>
	/// Called every frame by whoever stands on the button.
	/// </summary>
	public void Press ()
	{
		pressed = true;
	}

	void LateUpdate ()
	{
		for (int i=0; i<doors.Length; i++)
		{
			doors[i].SetActive(!pressed);
		}

		pressed = false;
	}
}
