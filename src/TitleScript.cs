/*
 * Runs the title menu: it loads saved mouse settings on start and shows a grey camera background
 * while menuState is options or clearsave, and white otherwise.
 */
using UnityEngine;

public class TitleScript : MonoBehaviour
{
	public LevelInfoScriptThing[] levels;
	
	Vector2 levelScroll = Vector2.zero;

	[HideInInspector()]
	public string menuState = "top";

	float mouseSensitivity;

	bool invertX;
	bool invertY;

	public Texture2D demoIcon;

	public TextMesh controlInformationText;

	void Start ()
	{
		Screen.lockCursor = false;

		mouseSensitivity = PlayerPrefs.GetFloat ("mouseSensitivity", 1);
		// The invert flags are stored as ints, where 1 means on and any other value means off.
		invertX = PlayerPrefs.GetInt("invertX", 0) == 1;
		invertY = PlayerPrefs.GetInt("invertY", 0) == 1;
	}

	public void Delme_LoadLevelData ()
	{
		// Asks every entry in levels to load its data.
		for (int i=0; i<levels.Length; i++)
		{
			levels[i].LoadLevelData();
		}
	}

	void Update ()
	{
		if (menuState == "options" || menuState == "clearsave")
		{
			GetComponent<Camera>().backgroundColor = Color.gray;
		}
		else
		{
			GetComponent<Camera>().backgroundColor = Color.white;
		}
	}
}
