/*
 * Runs a group of in-game menus: each OUYAMenuSet adds itself to the static OUYAMenus.sets list in
 * Start, and OUYAMenus.SetActiveMenu switches sets by name, marking every set whose name matches
 * as active and all others as inactive. Active sets slide to their start position and inactive
 * ones slide 50 units below it. Button presses reach OUYAMenuSet.ButtonAction as strings that
 * switch menus, load scenes or flip PlayerPrefs settings. OUYAMenuScroller rebuilds a level-select
 * row when its set turns active and scrolls that row to the highlighted item, and
 * OUYASettingsDisplay copies the stored settings into text and slider positions while its set is
 * active.
 */
using UnityEngine;
using System.Collections.Generic;

public class OUYAMenuScroller : MonoBehaviour {
	public OUYAMenuSet menuSet;
	public OUYAMenuItem[] menuItems;

	/// <summary>
	/// Target local x for the row, set on each active frame to the negated local x of the
	/// highlighted item so that item lands at the scroller's origin.
	/// </summary>
	float targetoffset = 0f;

	/// <summary>
	/// Holds the previous frame's active state so the level and highlight setup below runs once per
	/// activation, on the first active frame.
	/// </summary>
	bool setActiveLastFrame = false;
    bool firstOpen;
    public LevelInfoScriptThing[] levels;
    public Renderer[] levelSelectIcons;
    public Texture2D demoIcon;

	// Use this for initialization
	void Start () {
        

	}

	// Update is called once per frame
	void Update () {

		if (menuSet.activeMenu) {

			// The loops below index levels together with menuItems and with levelSelectIcons, so
			// levels needs at least as many entries as either of the other two arrays.
			if (!setActiveLastFrame)
			{
               
                for (int l=0;l<levels.Length;l++)
                {
                    levels[l].LoadLevelData();
                    // The button name carries the scene, e.g. scene "cave" gives "LOADLEVEL_cave",
                    // which ButtonAction later splits on '_' to load it.
                    menuItems[l].buttonName = "LOADLEVEL_" + levels[l].sceneName;
                    // In demo mode, items at index 13 and above become BUY buttons that open the
                    // purchase menu instead of a level.
                    if (l>=13&&TimeScript.demo)
                    {
                        menuItems[l].buttonName = "BUY";
                    }
                  

                }

                for (int l=0;l<levelSelectIcons.Length;l++)
                {
                    // Icon choice: the full icon for completed levels, the dim icon for
                    // uncompleted ones, and demoIcon for index 13 and up while in demo mode.
                    if (l<13||!TimeScript.demo)
                    {
                        if (levels[l].completed)
                        {
                            levelSelectIcons[l].material.mainTexture = levels[l].icon;


                        }
                        else
                        {
                            levelSelectIcons[l].material.mainTexture = levels[l].iconDim;
                        }
                    }
                    else
                    {
                        levelSelectIcons[l].material.mainTexture = demoIcon;
                    }
                }

				// Highlights the first uncompleted level, e.g. with levels 0 and 1 completed and
				// level 2 not, selectLevel becomes 2; if every level is completed the last item is
				// highlighted instead.
				int selectLevel = 0;
                bool selected = false;
				for (int i=0;i<menuItems.Length;i++) {
                    if (!levels[i].completed&&!selected)
                    {
                        selected = true;
                        selectLevel = i;
                    }
				}


				if (!selected)
				{
					selectLevel = menuItems.Length-1;
				}

				for (int i=0;i<menuItems.Length;i++) {
					if (i==selectLevel)
					{
						menuItems[i].highlighted = true;
					}
					else
					{
						menuItems[i].highlighted = false;
					}
				}

			}

			// From here on this runs every active frame, so targetoffset follows whichever item is
			// highlighted now and moving the highlight scrolls the row.
			setActiveLastFrame = true;
            firstOpen = false;
			for (int i=0;i<menuItems.Length;i++) {
				if (menuItems[i].highlighted)
				{
					targetoffset = -menuItems[i].transform.localPosition.x;
				}
			}


		}
		else
		{
			// While inactive the row is not moved, and the flag reset makes the setup run again on
			// the next activation.
			setActiveLastFrame = false;
			return;
		}


		Vector3 targetpos = transform.localPosition;
		targetpos.x = targetoffset;
		// Closes a deltaTime*7 fraction of the remaining gap each frame; at 60 fps that is about
		// 0.117, so the row eases in rather than snapping.
		transform.localPosition = Vector3.Lerp(transform.localPosition,targetpos,Time.deltaTime*7f);
	}
}

public class OUYAMenuSet : MonoBehaviour {

	public string menuName = "";
	public List<OUYAMenuItem> menuItems = new List<OUYAMenuItem>();
	public bool activeMenu;
	Vector3 startPos;
    public LevelInfoScriptThing[] levels;
    public bool resetOnActivate;
    public OUYAMenuItem initItem;

    /// <summary>
    /// Called by SetActiveMenu whenever this set becomes active; with resetOnActivate on, it clears
    /// every item's highlight, sets each inputWait to 2 and highlights initItem, so the menu
    /// reopens on that item.
    /// </summary>
    public void ResetMenu()
    {
        if (!resetOnActivate)
        {
            return;
        }
        for (int i=0;i<menuItems.Count;i++)
        {
            menuItems[i].highlighted = false;
            menuItems[i].inputWait = 2;

        }

        initItem.highlighted = true;
    }

	// Use this for initialization
	void Start () {

		// Registering here is what lets SetActiveMenu find this set by its menuName.
		OUYAMenus.sets.Add(this);

		startPos = transform.localPosition;

        ScreenScaler.ScreenSizeChange(0f);
	}
	
	// Update is called once per frame
	void Update () {

		// Moves to the target position first, then lerps from the old position toward it by
		// deltaTime*10, so the menu slides rather than jumps.
		Vector3 oldPos = transform.localPosition;
		if (activeMenu) {
			transform.localPosition = startPos;

		} else {
			transform.localPosition = startPos+Vector3.up*-50;
		}
		transform.localPosition = Vector3.Lerp(oldPos,transform.localPosition,Time.deltaTime*10f);
	}

	public void ButtonAction(string buttonName) {



        switch (buttonName) {


		case "BUYNOW":
			OUYAMenus.SetActiveMenu("TOP");
			// Returns to TOP before requesting the unlock purchase through the OUYA SDK.
			OuyaSDK.requestPurchase(new OuyaSDK.Purchasable("roseandtime_fullgameunlock"));
			break;

            case "BUY":
                OUYAMenus.SetActiveMenu("BUY");
                break;
            case "GAMEPADSETUP":
                Application.LoadLevel("SinputRebind");
                break;
            case "SCREENSIZEUP":

			ScreenScaler.ScreenSizeChange(0.025f);
			break;
		case "SCREENSIZEDOWN":
			ScreenScaler.ScreenSizeChange(-0.025f);
			break;


		// Sensitivity moves in steps of 0.5 from a default of 1 and is capped at 5, e.g. 4.8 + 0.5
		// = 5.3 is stored as 5.
		case "SENSITIVITYUP":
			float sensup = PlayerPrefs.GetFloat("mouseSensitivity",1f);
			sensup+=0.5f;
			if (sensup>5f)
			{
				sensup = 5f;
			}
			PlayerPrefs.SetFloat("mouseSensitivity",sensup);
			break;
		case "SENSITIVITYDOWN":
			float sensdown = PlayerPrefs.GetFloat("mouseSensitivity",1f);


			// The floor is 0.2, so stepping down from 1 gives 0.5, then 0 clamped to 0.2, and 0.2
			// stays there.
			sensdown-=0.5f;
			if (sensdown<0.2f)
			{
				sensdown = 0.2f;
			}
			PlayerPrefs.SetFloat("mouseSensitivity",sensdown);
			break;
		case "PLAY":
			// Reloads level data on the Main Camera's TitleScript and switches its state before
			// showing the LEVELSELECT set.
			GameObject.Find ("Main Camera").GetComponent<TitleScript>().Delme_LoadLevelData();
				GameObject.Find("Main Camera").GetComponent<TitleScript>().menuState = "levelSelect";
				OUYAMenus.SetActiveMenu("LEVELSELECT");
		
			break;
		case "OPTIONS":
			OUYAMenus.SetActiveMenu("OPTIONS");
			break;
		case "ABOUT":
			OUYAMenus.SetActiveMenu("ABOUT");
			break;
		case "TOP":
			OUYAMenus.SetActiveMenu("TOP");
			break;
		case "QUIT":
			Application.Quit();
			break;
		case "QUITTOMENU":
			Application.LoadLevel("title");
			break;
		case "RESUMEGAME":
			// Unpauses the player, then locks the cursor again for play.
			GameObject.Find("Player").GetComponent<PlayerScript>().paused = false;
			GameObject.Find("Player").GetComponent<PlayerScript>().UnpauseNow();
			Screen.lockCursor = true;
			break;
		case "RESTARTLEVEL":
			Application.LoadLevel(Application.loadedLevel);
			break;
		case "MUTEMUSIC":
			TimeScript.mute = !TimeScript.mute;
			break;

		case "INVERTX":
			// Any stored value other than 0 counts as on and is set back to 0.
			if (PlayerPrefs.GetInt("invertX",0)==0)
			{
				PlayerPrefs.SetInt("invertX",1);
			}
			else
			{
				PlayerPrefs.SetInt("invertX",0);
			}
			break;
		
		case "INVERTY":
			if (PlayerPrefs.GetInt("invertY",0)==0)
			{
				PlayerPrefs.SetInt("invertY",1);
			}
			else
			{
				PlayerPrefs.SetInt("invertY",0);
			}

			break;

		case "CLEARDATA":
			OUYAMenus.SetActiveMenu("CLEARDATA");
			break;

		case "PAUSEOPTIONS":

			
			OUYAMenus.SetActiveMenu("PAUSEOPTIONS");
			break;

			
				case "PAUSEMENU":
			
				OUYAMenus.SetActiveMenu("PAUSEMENU");
				break;

		case "CLEARDATANOW":
			// Marks each level's "_done" key as the string "false" instead of deleting it, then
			// returns to the TOP menu.
			for (int i=0;i<levels.Length;i++)
			{
				PlayerPrefs.SetString(levels[i].sceneName+"_done","false");
			}

			OUYAMenus.SetActiveMenu("TOP");
			break;





		}

        // This runs after the switch for every name; none of the switch cases start with
        // LOADLEVEL, so the two paths don't overlap. The second '_'-separated segment is both
        // stored as currentLevel and loaded, e.g. "LOADLEVEL_cave" loads cave.
        if (buttonName.Length>=9)
        {
            if (buttonName.Substring(0, 9)=="LOADLEVEL")
            {
                string[] splitter = buttonName.Split('_');

                TimeScript.currentLevel = splitter[1];
                Application.LoadLevel(splitter[1]);
            }
        }
	}
}

public static class OUYAMenus {

	public static List<OUYAMenuSet> sets = new List<OUYAMenuSet>();

	/// <summary>
	/// Calls ResetMenu only on matched sets; a name that matches no set leaves every set inactive.
	/// </summary>
	public static void SetActiveMenu(string menuName) {
		for (int i=0;i<sets.Count;i++) {
			if (sets[i].menuName == menuName)
			{
				sets[i].activeMenu = true;
                sets[i].ResetMenu();
			}
			else
			{
				sets[i].activeMenu = false;
			}
		}
	}
}

public class OUYASettingsDisplay : MonoBehaviour {
	public OUYAMenuSet settingsMenu;
	public TextMesh muteText;
	public TextMesh invertXText;
	public TextMesh invertYText;
	public Transform screenSizeSlider;
	public Transform sensitivitySlider;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Text and sliders update only while the settings menu is active.
		if (!settingsMenu.activeMenu) {
			return;		
		}

		if (!TimeScript.mute) {
			muteText.text = "Music: On";
		}
				if (TimeScript.mute) {
			muteText.text = "Music: Off";
		}
		// Only stored values 0 and 1 change the text; any other value leaves it as it was.
		if (PlayerPrefs.GetInt("invertX",0)==1)
		{
			invertXText.text = "Invert X: On";
		}
		if (PlayerPrefs.GetInt("invertX",0)==0)
		{
			invertXText.text = "Invert X: Off";
		}
		if (PlayerPrefs.GetInt("invertY",0)==1)
		{
			invertYText.text = "Invert Y: On";
		}
		if (PlayerPrefs.GetInt("invertY",0)==0)
		{
			invertYText.text = "Invert Y: Off";
		}

		// Slider x maps the stored values linearly: a ScreenScale of s gives 2s+1 (e.g. 0.05 gives
		// 1.1), and sensitivity in 0.2 to 5 gives 0.04 to 1.
		screenSizeSlider.transform.localPosition = Vector3.right*(PlayerPrefs.GetFloat("ScreenScale",0f)*2f+1);

		sensitivitySlider.transform.localPosition = Vector3.right*(PlayerPrefs.GetFloat("mouseSensitivity",1f)*0.2f);
	}
}
