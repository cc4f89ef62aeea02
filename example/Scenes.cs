/*
 * Builds every scene in code and registers one builder per scene name with Host. Each builder
 * creates GameObjects with the components and field links that the game scripts read, using the
 * object names that Program.Screen and those scripts look up. Make places an object; Box, Shown,
 * Menu and Text build on it by adding a collider, a renderer, a whole menu set, or a TextMesh.
 * Title builds the menus, the three level entries and the music. Story builds three slides. Level
 * builds one playable layout, parameterised by the scene that follows it and its music set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes the scripts expect, built in code; art is a blank placeholder.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This is static, so it holds for the whole process.
	/// </summary>
	static bool registered;

	public static void Register ()
	{
		if (registered)
		{
			return;
		}
		registered = true;
		Host.AddScene("title", Title);
		Host.AddScene("story", Story);
		// level1 leads to level2 with music set 0, and level2 returns to the title with set 1.
		Host.AddScene("level1", () => Level("level2", 0));
		Host.AddScene("level2", () => Level("title", 1));
		// The input library's own rebinding scene, as its stand-in has it.
		Host.AddScene("SinputRebind", () => Make("SinputRebind").AddComponent<SinputRebind>());
	}

	/// <summary>
	/// The position is set before parenting, and the parent setter keeps world position, so
	/// position is in world coordinates. Scale is set on the local scale and the setter leaves it
	/// alone, so it stays local.
	/// </summary>
	static GameObject Make (string name, Vector3 position, Vector3 scale, Transform parent = null, int layer = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.position = position;
		g.transform.localScale = scale;
		g.layer = layer;
		if (parent != null)
		{
			g.transform.parent = parent;
		}
		return g;
	}

	static GameObject Make (string name, Transform parent = null)
	{
		// A new child is placed at its parent's position, so its local position comes out as zero.
		// For example, a parent at (5, 1, 0) gives a child at local (0, 0, 0).
		return Make(name, parent == null ? Vector3.zero : parent.position, Vector3.one, parent);
	}

	static GameObject Box (string name, Vector3 position, Vector3 scale, Transform parent = null, int layer = 0)
	{
		GameObject g = Make(name, position, scale, parent, layer);
		g.AddComponent<BoxCollider>();
		return g;
	}

	static GameObject Shown (string name, Transform parent = null)
	{
		GameObject g = Make(name, parent);
		// The Renderer is what Program.Shows checks.
		g.AddComponent<Renderer>();
		return g;
	}

	static OUYAMenuSet Menu (string objectName, string menuName, bool active, params string[] buttons)
	{
		OUYAMenuSet set = Make(objectName).AddComponent<OUYAMenuSet>();
		set.menuName = menuName;
		set.activeMenu = active;
		set.resetOnActivate = true;
		for (int i = 0; i < buttons.Length; i++)
		{
			// Empty button names produce objects named "level"; these are the level-select slots.
			// Items are stacked one unit apart downward, at local y 0, -1, -2 and so on.
			OUYAMenuItem item = Shown(buttons[i] == "" ? "level" : buttons[i], set.transform).AddComponent<OUYAMenuItem>();
			item.transform.localPosition = new Vector3(0, -i, 0);
			item.menuSet = set;
			item.buttonName = buttons[i];
			// Only the first item starts highlighted, so it alone takes menu input. At least one
			// button is needed, because initItem reads menuItems[0].
			item.highlighted = i == 0;
			set.menuItems.Add(item);
		}
		set.initItem = set.menuItems[0];
		return set;
	}

	static TextMesh Text (string name, Transform parent = null)
	{
		return Make(name, parent).AddComponent<TextMesh>();
	}

	static void Title ()
	{
		GameObject cam = Make("Main Camera");
		cam.AddComponent<Camera>();
		TitleScript title = cam.AddComponent<TitleScript>();
		List<LevelInfoScriptThing> levels = new List<LevelInfoScriptThing>();
		// This order, story, level1, level2, is the index order the level strip uses.
		foreach (string scene in new[] { "story", "level1", "level2" })
		{
			LevelInfoScriptThing level = Make("Level_" + scene).AddComponent<LevelInfoScriptThing>();
			level.sceneName = scene;
			// Gives names like "level1_icon" and "level1_iconDim", which is what Screen prints for
			// the strip.
			level.icon = new Texture2D { name = scene + "_icon" };
			level.iconDim = new Texture2D { name = scene + "_iconDim" };
			levels.Add(level);
		}
		title.levels = levels.ToArray();

		// TOP is the only set active when the title starts.
		Menu("Menu_TOP", "TOP", true, "PLAY", "OPTIONS", "ABOUT", "BUY", "QUIT");

		// The level strip scrolls on its own object inside the set, one item per level.
		OUYAMenuSet select = Menu("Menu_LEVELSELECT", "LEVELSELECT", false, "", "", "", "TOP");
		OUYAMenuScroller scroller = Make("LevelStrip", select.transform).AddComponent<OUYAMenuScroller>();
		scroller.menuSet = select;
		scroller.levels = title.levels;
		// Takes the three blank slots and leaves TOP as the set's last item.
		scroller.menuItems = select.menuItems.GetRange(0, 3).ToArray();
		scroller.levelSelectIcons = new Renderer[3];
		for (int i = 0; i < 3; i++)
		{
			// Reparenting keeps the world position. The next line then spaces the slots 3 apart
			// along x, at 0, 3 and 6.
			scroller.menuItems[i].transform.parent = scroller.transform;
			scroller.menuItems[i].transform.localPosition = new Vector3(i * 3, 0, 0);
			scroller.levelSelectIcons[i] = scroller.menuItems[i].GetComponent<Renderer>();
		}

		OUYAMenuSet options = Menu("Menu_OPTIONS", "OPTIONS", false, "SCREENSIZEUP", "SCREENSIZEDOWN", "SENSITIVITYUP", "SENSITIVITYDOWN", "INVERTX", "INVERTY", "MUTEMUSIC", "GAMEPADSETUP", "CLEARDATA", "TOP");
		// The display sits on the set's own object, which is how Screen finds it through
		// "Menu_OPTIONS".
		OUYASettingsDisplay display = options.gameObject.AddComponent<OUYASettingsDisplay>();
		display.settingsMenu = options;
		display.muteText = Text("MuteText", options.transform);
		display.invertXText = Text("InvertXText", options.transform);
		display.invertYText = Text("InvertYText", options.transform);
		display.screenSizeSlider = Make("ScreenSizeSlider", options.transform).transform;
		display.sensitivitySlider = Make("SensitivitySlider", options.transform).transform;

		Menu("Menu_ABOUT", "ABOUT", false, "TOP");
		Menu("Menu_CLEARDATA", "CLEARDATA", false, "CLEARDATANOW", "TOP").levels = title.levels;
		Menu("Menu_BUY", "BUY", false, "BUYNOW", "TOP");

		// Only the title builds music. MusicScript keeps the first one across loads and picks a
		// track by TimeScript.musicIndex, 0 or 1 here.
		GameObject music = Make("Music");
		music.AddComponent<AudioSource>();
		music.AddComponent<MusicScript>().tracks = new[] { new AudioClip { name = "track0" }, new AudioClip { name = "track1" } };
	}

	static void Story ()
	{
		Make("Main Camera").AddComponent<Camera>();
		StoryScript story = Make("Story").AddComponent<StoryScript>();
		// The story leads into level1.
		story.nextLevel = "level1";
		story.slides = new[] { Shown("Slide1"), Shown("Slide2"), Shown("Slide3") };
	}

	/// <summary>
	/// A small level: the player starts at (0, 1, 0) facing +z with the first crystal 6 ahead on a
	/// button; the second run starts at (5, 1, 0) behind the door that button opens, with the last
	/// crystal at (5, 1, 6).
	/// </summary>
	static void Level (string nextLevel, int musicSet)
	{
		GameObject player = Make("Player");
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.nextLevel = nextLevel;
		playerScript.musicSet = musicSet;
		playerScript.crystalCollect = new AudioClip();
		playerScript.animObj = Make("animObj", player.transform);
		playerScript.animObj.AddComponent<Animation>();
		player.AddComponent<CharacterController>();
		player.AddComponent<AudioSource>();

		GameObject cam = Make("Main Camera");
		cam.AddComponent<Camera>();
		CC_AnalogTV analogTV = cam.AddComponent<CC_AnalogTV>();
		CC_FastVignette vignette = cam.AddComponent<CC_FastVignette>();
		cam.AddComponent<CC_RGBSplit>();

		CrystalScript crystal = Make("crystal").AddComponent<CrystalScript>();
		// Both arrays are indexed by CrystalScript.crystalID. Run one spawns at (0, 1, 0) with the
		// crystal at (0, 1, 6); run two spawns at (5, 1, 0) with the crystal at (5, 1, 6).
		crystal.playerSpawns = new[] { Make("PlayerSpawn1", new Vector3(0, 1, 0), Vector3.one), Make("PlayerSpawn2", new Vector3(5, 1, 0), Vector3.one) };
		crystal.crystalSpawns = new[] { Make("CrystalSpawn1", new Vector3(0, 1, 6), Vector3.one), Make("CrystalSpawn2", new Vector3(5, 1, 6), Vector3.one) };

		// The past-self prefab stays inactive; History clones it.
		GameObject prefab = Make("PastPlayer");
		PastPlayer past = prefab.AddComponent<PastPlayer>();
		past.animObj = Make("animObj", prefab.transform);
		past.animObj.AddComponent<Animation>();
		past.alertPlane = Shown("alertPlane", prefab.transform);
		past.matObj = Shown("body", past.animObj.transform);
		past.matObjB = Shown("hair", past.animObj.transform);
		past.roseMat = new Material { name = "roseMat" };
		past.roseMat1 = new Material { name = "roseMat1" };
		past.roseGhost = new Material { name = "roseGhost" };
		// The prefab is deactivated only after its children are built. History.AddMoments
		// activates each clone, and while the prefab is inactive Find skips it.
		prefab.SetActive(false);
		// "_History" is the name Screen looks up to count past selves.
		Make("_History").AddComponent<History>().pastPlayerPrefab = prefab;

		Text("MessageText");
		Shown("FadePlane");
		Menu("Menu_PAUSE", "PAUSEMENU", false, "RESUMEGAME", "PAUSEOPTIONS", "RESTARTLEVEL", "QUITTOMENU");
		Menu("Menu_PAUSESETTINGS", "PAUSEOPTIONS", false, "SENSITIVITYUP", "SENSITIVITYDOWN", "INVERTX", "INVERTY", "MUTEMUSIC", "PAUSEMENU");
		// The pause camera starts disabled.
		Make("PauseCamera").AddComponent<Camera>().enabled = false;

		// The ground is centred at (2.5, -0.5, 3.5) with size 11×1×13. Its top is at y 0 and it
		// spans x from -3 to 8 and z from -3 to 10, which covers both spawns and both crystals.
		Box("Ground", new Vector3(2.5f, -0.5f, 3.5f), new Vector3(11, 1, 13));
		ButtonScript button = Make("Button", new Vector3(0, 0, 5.5f), Vector3.one).AddComponent<ButtonScript>();
		// The plate, on layer 8, covers x from -1 to 1 and z from 4.5 to 6.5 with its top at y 0,
		// so the first crystal at (0, 1, 6) sits above it.
		Box("ButtonPlate", new Vector3(0, -0.05f, 5.5f), new Vector3(2, 0.1f, 2), button.transform, 8);
		// The door spans x from 3.5 to 6.5 and z from 2.5 to 3, standing between the second spawn
		// and the last crystal.
		button.doors = new[] { Box("Door", new Vector3(5, 1, 2.75f), new Vector3(3, 2, 0.5f)) };

		// Touch controls sit 1 in front of the camera, out of the physics layers (2).
		GameObject joystick = Box("Joystick", new Vector3(-0.6f, -0.3f, 1), new Vector3(0.3f, 0.3f, 0.01f), cam.transform, 2);
		Make("GfkPlane_joystick", joystick.transform);
		Box("dragPlaneCubeThing", new Vector3(0, 0, 1), new Vector3(4, 4, 0.01f), cam.transform, 2);
		Box("pause", new Vector3(0.8f, 0.45f, 1), new Vector3(0.15f, 0.15f, 0.01f), cam.transform, 2);
		Box("coverEyes", new Vector3(0.8f, -0.1f, 1), new Vector3(0.15f, 0.15f, 0.01f), cam.transform, 2);
		Box("Rewind", new Vector3(0.8f, -0.35f, 1), new Vector3(0.15f, 0.15f, 0.01f), cam.transform, 2);

		Make("Sky").AddComponent<SkyScript>();
		GameObject overlay = Shown("RewindOverlay");
		// The UVs are the quad's four corners: (0,0), (1,0), (0,1), (1,1).
		overlay.AddComponent<MeshFilter>().mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		overlay.AddComponent<OverlayPlaneScript>();
		// This second overlay is linked to the camera's analog TV and vignette components created
		// above.
		OverlayPlaneScript effects = Shown("RewindEffects").AddComponent<OverlayPlaneScript>();
		effects.newType = true;
		effects.analogTVEffect = analogTV;
		effects.fastVignetteEffect = vignette;
		// The sparkles sit at the first crystal's spawn point.
		GameObject sparkles = Make("Sparkles", new Vector3(0, 1, 6), Vector3.one);
		sparkles.AddComponent<ParticleSystem>();
		sparkles.AddComponent<SParticleSystem>();
		GameObject dust = Make("Dust");
		dust.AddComponent<ParticleSystem>();
		dust.AddComponent<ParticleTimewarper>();
		Make("Marker").AddComponent<WaitAFramePosition>().thePos = new Vector3(2, 0, 2);
	}
}
