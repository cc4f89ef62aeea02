/*
 * Steps through slides on Submit or left click and shows only the current slide's renderer. After
 * the last slide it marks the current level done in PlayerPrefs and loads nextLevel, while Cancel
 * loads nextLevel without marking anything.
 */
using UnityEngine;

public class StoryScript : MonoBehaviour 
{
	public string nextLevel = "asdf";

	public GameObject[] slides;

	int slideIndex = 0;


	void Start ()
	{
		ScreenScaler.ScreenSizeChange(0);
		Screen.lockCursor = false;
	}
	
	void Update ()
	{
		if (Sinput.GetButtonDown("Submit") || Input.GetKeyDown ("mouse 0"))
		{
			slideIndex ++;

			if (slideIndex > slides.Length - 1)
			{
				Screen.lockCursor = true;

				// The key is the level name followed by "_done".
				PlayerPrefs.SetString (TimeScript.currentLevel + "_done", "true");

				TimeScript.currentLevel = nextLevel;
				Application.LoadLevel(nextLevel);
			}
		}

		if (Sinput.GetButtonDown("Cancel"))
		{
			Screen.lockCursor = true;

			Application.LoadLevel(nextLevel);
		}

		for (int i=0; i<slides.Length; i++)
		{
			if (i == slideIndex)
			{
				slides[i].GetComponent<Renderer>().enabled = true;
			}
			else
			{
				slides[i].GetComponent<Renderer>().enabled = false;
			}
		}

	}
}
