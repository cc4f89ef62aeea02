using UnityEngine;

/// <summary>
/// One level of the level select: its scene, icons and whether it has been finished.
/// </summary>
public class LevelInfoScriptThing : MonoBehaviour
{
	public string sceneName;

	public Texture2D icon;
	public Texture2D iconDim;

	[HideInInspector]
	public bool completed;

	public void LoadLevelData ()
	{
		completed = PlayerPrefs.GetString(sceneName + "_done", "false") == "true";
	}
}
