/*
 * Drives a time-rewinding player character in Unity. Each unpaused frame it reads input, either
 * through Sinput on desktop or through touch-drag controls on mobile, moves the
 * CharacterController, and records PlayerMoment snapshots stamped with the shared
 * TimeScript.currentTime. Holding rewind runs that clock backwards and replays the recorded
 * moments by interpolation. Rewinding past the start while History still holds a past self pops
 * that self and resumes play as it. Touching the crystal either hands the moments to History and
 * lerps time back to zeroTime before respawning, or, on the last crystal, marks the level won,
 * saves progress and fades out to nextLevel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {
	
	/// <summary>
	/// Facing direction for animObj and the platform pivot. It comes from the spawn, from the
	/// pivot's forward when idle, from move while running, or from a replayed moment.
	/// </summary>
	Vector3 lookDir=Vector3.forward;
	/// <summary>
	/// Orbit camera Euler angles. Pitch (x) starts at 30 and is clamped to -70..87 every unpaused
	/// frame.
	/// </summary>
	Vector3 camAngle = Vector3.zero;
	/// <summary>
	/// Distance the camera backs away from the player. It is clamped to 1.6..8.5, and "Reset Zoom"
	/// restores 5.
	/// </summary>
	float camZoom=5;
	float mouseSensitivity=1.0f;
	
	/// <summary>
	/// Scene loaded after winning. Its name is also the PlayerPrefs key set to 1 and stored as
	/// "continueLevel".
	/// </summary>
	public string nextLevel="delmewin";
	
	public int musicSet=0;
	
	/// <summary>
	/// Pivot object created in Start, placed at the ground hit below the player and parented to
	/// that collider. If the collider moves, the pivot moves with it, and the difference from
	/// lastPlatformPos is applied to the player on the next frame.
	/// </summary>
	GameObject movingPlatformObj=null;
	Vector3 lastPlatformPos;
	
	[HideInInspector]
	public GameObject mainCam;
	public GameObject animObj;
	[HideInInspector]
	public CrystalScript crystal;
	
	CharacterController cc;
	
	[HideInInspector]
	public bool paused = false;
	
	/// <summary>
	/// Timeline of the current self, appended in increasing time order. Replay relies on that
	/// order, entries later than currentTime are cut when a rewind ends, and the list is given to
	/// History at a crystal.
	/// </summary>
	List<PlayerMoment> moments;
	bool rewinding=false;
	bool coveredEyes=false;
	
	[HideInInspector]
	public History history;
	
	/// <summary>
	/// Seconds spent holding rewind while clamped at zeroTime. It drives camera shake, is capped at
	/// 0.5 when no past self exists, and above 1 swaps the player into the last past self.
	/// </summary>
	float overwind=0;
	
	/// <summary>
	/// Run length at crystal pickup. The lerp subtracts deltaTime*rate*0.75 per frame, so covering
	/// rate seconds takes about 1.33 real seconds whatever the run length.
	/// </summary>
	float timeLerpRate=1;
	
	bool invertX=false;
	bool invertY=false;
	
	[HideInInspector]
	public TextMesh messageText;
	
	/// <summary>
	/// Object returned by history.AddMoments. The camera aims partly toward it during the lerp, and
	/// it is destroyed when the lerp ends.
	/// </summary>
	GameObject pastFollowObj;
	
	public AudioClip crystalCollect;
	
	OUYAMenuSet menu_pause;
	OUYAMenuSet menu_pauseSettings;
	Camera pauseCam;
	/// <summary>
	/// Counts up to 3 and is reset on pause and on UnpauseNow. Pause is only accepted once it
	/// exceeds 2, that is on the third Update after a reset.
	/// </summary>
	int pauseWaitFrames=0;
	
	/// <summary>
	/// Display names of the Rewind inputs, shown in on-screen prompts.
	/// </summary>
	string rewindControlString;
	
	/// <summary>
	/// Every object found here must exist under these exact names. Find returns null otherwise, and
	/// the chained GetComponent then throws.
	/// </summary>
	void Start () {
		TimeScript.musicIndex=musicSet;
		
		mainCam = GameObject.Find("Main Camera");
		
		crystal = GameObject.Find("crystal").GetComponent<CrystalScript>();
		
		history=GameObject.Find("_History").GetComponent<History>();
		
		messageText = GameObject.Find("MessageText").GetComponent<TextMesh>();
		fadePlane=GameObject.Find("FadePlane");
		
		
		menu_pauseSettings = GameObject.Find("Menu_PAUSESETTINGS").GetComponent<OUYAMenuSet>();
		menu_pause = GameObject.Find("Menu_PAUSE").GetComponent<OUYAMenuSet>();
		pauseCam =GameObject.Find("PauseCamera").GetComponent<Camera>();
		ScreenScaler.ScreenSizeChange(0); 
		
		
		joystick = GameObject.Find("Joystick");
		dragplane = GameObject.Find("dragPlaneCubeThing");
		pausebutton = GameObject.Find("pause");
		coverEyesbutton = GameObject.Find("coverEyes");
		rewindbutton = GameObject.Find("Rewind");
		
		// Spawns at the first spawn point with the camera facing the same way. Pitch is then
		// forced to 30 degrees.
		transform.position = crystal.playerSpawns[0].transform.position;
		lookDir = crystal.playerSpawns[0].transform.forward;
		animObj.transform.LookAt(animObj.transform.position+lookDir);
		mainCam.transform.position = transform.position;
		mainCam.transform.LookAt(mainCam.transform.position+lookDir);
		
		camAngle = mainCam.transform.eulerAngles;
		camAngle.x = 30;

		// On desktop the touch widgets are destroyed. All touch code below runs only when mobile
		// is set.
		if (!TimeScript.mobile) {
			Destroy(joystick);
			Destroy(dragplane);
			Destroy(pausebutton);
			Destroy(coverEyesbutton);
			Destroy(rewindbutton);
		}
		else {
			joystickGraphic = GameObject.Find("GfkPlane_joystick");
		}

		TimeScript.timeLerp=false;
		
		cc = GetComponent<CharacterController>();
		
		Screen.lockCursor=true;
		
		// Resets the shared clock. zeroTime is the floor that rewinding clamps to, and currentTime
		// advances only on frames that are neither rewinding nor spotted.
		TimeScript.zeroTime = Time.time;
		TimeScript.currentDelta=0;
		TimeScript.currentTime = TimeScript.zeroTime;
		
		moments = new List<PlayerMoment>();
		
		lookDir = animObj.transform.forward;
		mainCam.transform.LookAt(mainCam.transform.position+lookDir);
		camAngle = mainCam.transform.eulerAngles;
		camAngle.x = 30;
		
		mouseSensitivity = PlayerPrefs.GetFloat("mouseSensitivity",1.0f);
		invertX = PlayerPrefs.GetInt("invertX",0)==1;
		invertY = PlayerPrefs.GetInt("invertY",0)==1;
		
		TimeScript.playing=true;
		
		movingPlatformObj = new GameObject();
		movingPlatformObj.transform.position = transform.position;
		movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
		lastPlatformPos = movingPlatformObj.transform.position;
		
		rewindControlString="";
		
		List<string> controls = new List<string>();
		
		// For each control named "Rewind", each distinct input display name is appended once, with
		// separators between names. For example, inputs A, B, A give "A / B".
		for (int i=0;i<Sinput.controls.Length;i++) {
			
			if (Sinput.controls[i].name == "Rewind") {
				
				for (int j=0;j<Sinput.controls[i].inputs.Count;j++) {
					
					string s=Sinput.controls[i].inputs[j].GetDisplayName();
					
					if (!controls.Contains(s)) {
						controls.Add(s);
						
						if (rewindControlString!="") {
							
							rewindControlString=rewindControlString+" / ";
							
						}
						
						rewindControlString=rewindControlString+s;
					}
				}
				
			}
			
		}
		
		if (rewindControlString=="") {
			
			rewindControlString = "Right Mouse";
			
		}
		
	}
	
	/// <summary>
	/// Clears the pause flag and both menus and relocks the cursor. Zeroing pauseWaitFrames makes
	/// the Pause button ignored for the next two frames.
	/// </summary>
	public void UnpauseNow () {
		
		pauseWaitFrames = 0;
		paused=false;
		
		menu_pause.activeMenu=false;
		menu_pauseSettings.activeMenu=false;
		
		Screen.lockCursor = true;
		
	}
	
	/// <summary>
	/// The unpaused branch handles input, time flow or rewind, recording and the orbit camera. The
	/// paused branch handles the crystal time lerp, a frozen pause or the win orbit. Fading and the
	/// floor-button check run after both.
	/// </summary>
	void Update () {
		
		if (pauseWaitFrames<3) {
			
			pauseWaitFrames=pauseWaitFrames+1;
			
		}
		
		// The pause camera shows only for a menu pause, not during the time lerp or after winning.
		if (paused == true&&!won&&!TimeScript.timeLerp) {
			pauseCam.enabled = true;
			pauseCam.rect = Camera.main.rect;
		}
		else {
			menu_pause.activeMenu=false;
			pauseCam.enabled = false;
		}
		
		messageText.text = "";
		
		// Settings are reread while paused, so values written to PlayerPrefs during the pause
		// apply on resume.
		if (paused) {
			mouseSensitivity = PlayerPrefs.GetFloat("mouseSensitivity",1.0f);
			invertX = PlayerPrefs.GetInt("invertX",0)==1;
			invertY = PlayerPrefs.GetInt("invertY",0)==1;
		}
		
		if (paused == false) {

			Screen.lockCursor=true;
			Cursor.visible=false;
		
			// Spotted sets this to 3. While it is positive, time neither advances nor records.
			if (spottedFrames>0) {
				
				spottedFrames-=1;
				
			}
			
			bool coverEyesTouch=false;
			bool rewindTouch=false;
			int coverFinger=-1;
			int rewindFinger=-1;
			
			// A touch that begins on the pause button pauses. Any touch not owned by the camera or
			// joystick finger that lies over cover-eyes or rewind sets that flag and notes its
			// finger, so the camera drag below ignores it.
			if (TimeScript.mobile) {
			
				for(int i = 0 ; i < Input.touches.Length ; i ++)
				{
					Ray ray = mainCam.GetComponent<Camera>().ScreenPointToRay(Input.touches[i].position);
					
					if (Input.touches[i].phase == TouchPhase.Began) {
						RaycastHit hit = new RaycastHit();
						if (pausebutton.GetComponent<Collider>().Raycast (ray,out hit,99)) {
							paused = true;
							menu_pause.activeMenu=true;
							Screen.lockCursor=false;
							Cursor.visible=true;
						}
					}
					
					if (Input.touches[i].fingerId != camFingerID && Input.touches[i].fingerId != joystickFingerID) {
						RaycastHit hit = new RaycastHit();
						if (coverEyesbutton.GetComponent<Collider>().Raycast (ray,out hit,99)) {
							
							coverEyesTouch=true;
							coverFinger=Input.touches[i].fingerId;
						}
					}
					
					if (Input.touches[i].fingerId != camFingerID && Input.touches[i].fingerId != joystickFingerID) {
						RaycastHit hit = new RaycastHit();
						if (rewindbutton.GetComponent<Collider>().Raycast (ray,out hit,99)) {
							
							rewindTouch=true;
							rewindFinger=Input.touches[i].fingerId;
						}
					}
		
				}
				
			}
			
			// The camera is leveled to pitch 0 so its right and forward vectors lie in the
			// horizontal plane for movement. The full camAngle is restored afterwards.
			mainCam.transform.eulerAngles = new Vector3(0,camAngle.y,0);
			
			Vector3 move = Vector3.zero;
			
			bool joystickMove=true;
			Vector3 dragPoint = Vector3.zero;
			
			// joystickMove staying true means no finger is steering. A touch beginning on the
			// joystick claims the finger and records its start in joystick-local space. While
			// held, the drag-plane hit gives the current point, and ending that touch releases it.
			if (TimeScript.mobile) {
				for (int i=0;i<Input.touches.Length;i++) {
					
					Ray ray = mainCam.GetComponent<Camera>().ScreenPointToRay(Input.touches[i].position);
					
					if (Input.touches[i].phase==TouchPhase.Ended) {
						
						if (joystickFingerID==Input.touches[i].fingerId) {
							
							joystickMove=true;
							
						}
						
					}
					
					else if (Input.touches[i].phase==TouchPhase.Began) {
						if (joystickFingerID==-1) {
						
							RaycastHit hit = new RaycastHit();
							if (joystick.GetComponent<Collider>().Raycast (ray,out hit,99)) {
								
								joystickMove=false;
								
								joystickFingerID = Input.touches[i].fingerId;
								
								
								joystickDragStart = joystick.transform.InverseTransformPoint(hit.point);
								dragPoint = joystickDragStart;
								
							}
						
						}
						
					}
					else {
						if (joystickFingerID==Input.touches[i].fingerId) {
							
							joystickMove=false;
							
							RaycastHit hit = new RaycastHit();
							
							if (dragplane.GetComponent<Collider>().Raycast(ray,out hit,99)) {

								dragPoint = joystick.transform.InverseTransformPoint(hit.point);
								
							}
							
						}
						
					}
					
				}
				
				if (joystickMove) {
					
					joystickFingerID=-1;
					joystickDragStart = Vector3.zero;
					dragPoint = Vector3.zero;
					
				
				}
				
				// Scaled by 6 with a cap of 1 and a 0.3 dead zone. A 0.1 drag gives 0.6, a 0.2
				// drag gives 1.2 and is normalized to 1, and a 0.04 drag gives 0.24 and becomes
				// zero. move is normalized afterwards, so only direction matters.
				Vector3 delta = dragPoint-joystickDragStart;

				delta*=6;

				if (delta.magnitude>1) {
					delta.Normalize();
				}

				if (delta.magnitude<0.3f) {
					
					delta = Vector3.zero;
				}
				
				move=Vector3.zero;

				move += mainCam.transform.right*delta.x;
				move += mainCam.transform.forward*delta.y;
				move.y=0;
				move.Normalize();
				
				// Because this uses delta.normalized, the knob graphic sits either at the center
				// or exactly 0.15 from it.
				joystickGraphic.transform.localPosition = new Vector3(delta.normalized.x*0.15f,delta.normalized.y*0.15f,0);

			}
			
			else {
			
				
				// Axis input is combined, a magnitude under 0.5 is dropped as a dead zone, and the
				// result is normalized, so walking speed is constant.
				move+= mainCam.transform.right * Sinput.GetAxis("Horizontal");
				move+= mainCam.transform.forward * Sinput.GetAxis("Vertical");
				move.y = 0;
				if (move.magnitude<0.5f) {
					move=Vector3.zero;
				}
				
				move.Normalize();
			}
			
			mainCam.transform.eulerAngles = camAngle;
			
			if (Sinput.GetButtonDown("Pause")&&pauseWaitFrames>2) {
				
				pauseWaitFrames=0;
				paused=true;
				
				menu_pause.activeMenu=true;
				menu_pauseSettings.activeMenu=false;
				
				Screen.lockCursor=false;
				Cursor.visible=true;
				
			}
			if (!TimeScript.mobile) {				
				// Covering eyes zeroes movement for this frame.
				if (Sinput.GetButton("Cover Eyes")) {
					
					coveredEyes=true;
				
					move=Vector3.zero;
				
				}
				
				else {
				
					coveredEyes=false;
				
				}
			}
			else {

				if (coverEyesTouch) {

					coveredEyes=true;
				
					move=Vector3.zero;

				}
				else {
					coveredEyes=false;
				}
			}
			
			if ((!TimeScript.mobile&&Sinput.GetButton("Rewind"))||(TimeScript.mobile&rewindTouch)) {
				
				rewinding=true;
				
			}
			
			else {
				
				// When rewind is released, moments after the rewound time are removed so recording
				// continues from there. The i-- keeps the loop from skipping the element that
				// shifts into the removed slot.
				if (rewinding) {
					
					rewinding=false;
					
					for (int i=0;i<moments.Count;i++) {
						
						if (moments[i].time>TimeScript.currentTime) {
							moments.RemoveAt(i);
							i--;
						}
						
					}
					
				}
				
			}
			
			// Falling below y -10 shows a rewind prompt, except in the levels named.
			if (transform.position.y<-10&&TimeScript.currentLevel!="Elevation"&&TimeScript.currentLevel!="Elevation"&&TimeScript.currentLevel!="LockStep") {
				
				if (!TimeScript.mobile) {
					
					messageText.text = "Rewind: "+rewindControlString;
					
				}
				else {

					messageText.text = "Rewind time now.";
				}
				
			}
			
			// Clip speeds are reset every frame because the frozen branches set them to 0.
			animObj.GetComponent<Animation>()["run"].speed = 1;
			animObj.GetComponent<Animation>()["idle"].speed = 1;
			animObj.GetComponent<Animation>()["hide"].speed = 1;

			

			
			// Normal time flow runs only when not rewinding and not spotted. The rewind speed
			// restarts at 2 for the next rewind.
			if (!rewinding&&spottedFrames<=0) {
				
				rewindRate=2;
				TimeScript.rewindSpeed=rewindRate;
				
				overwind=0;
				TimeScript.currentTime+=Time.deltaTime;
				TimeScript.currentDelta = Time.deltaTime;
				
				
				// Carries the player by the pivot's displacement since it was last placed, so a
				// moving platform takes the player along.
				cc.Move(movingPlatformObj.transform.position-lastPlatformPos);
				
				// While idle, the pivot's forward becomes the facing, so a rotating platform turns
				// the player.
				if (move.magnitude<0.1f) {
				
					lookDir = movingPlatformObj.transform.forward;

				}
				
				Ray ray = new Ray(transform.position, -Vector3.up);
				RaycastHit hit = new RaycastHit();
				// Ground is searched on layers 0 and 8 within 1.2 units below the player's origin.
				int layerMask = 1 << 8 | 1 << 0;
				if (Physics.Raycast(ray, out hit, 1.2f, layerMask)) {
					
					movingPlatformObj.transform.position = hit.point;
					movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
					
					lastPlatformPos = movingPlatformObj.transform.position;
					
					movingPlatformObj.transform.parent = hit.collider.transform;
					
				}
				else {
					
					
					// Off the ground the pivot is unparented, rescaled to one and moved back to
					// the player.
					movingPlatformObj.transform.parent=null;
					movingPlatformObj.transform.localScale = Vector3.one;
					movingPlatformObj.transform.position = transform.position;
					movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
					
					lastPlatformPos = movingPlatformObj.transform.position;
					
				}
				
				// Horizontal speed is 3 units/s, followed by a constant 6 units/s downward move,
				// which is what lets isGrounded report contact.
				cc.Move(move*Time.deltaTime*3);
				cc.Move(-Vector3.up*Time.deltaTime*6);
				
				bool grounded = false;
				
				if (cc.isGrounded) {
					
					grounded=true;
					
				}
				
				bool running=false;
				
				if (move.magnitude>0.1f) {
					running = true;
					lookDir = move;
				}
				
				if (coveredEyes) {
					
					running=false;
					
				}
				
				
								
				Quaternion oldquat = animObj.transform.rotation;
				
				animObj.transform.LookAt(animObj.transform.position+lookDir);
				
				// Turning eases by deltaTime*10 per frame, roughly 17% of the remaining angle at
				// 60 fps.
				animObj.transform.rotation = Quaternion.Slerp(oldquat,animObj.transform.rotation,Time.deltaTime*10);
				
				
				string a = "";
				
				if (grounded) {
					
				
					if (running) {
						animObj.GetComponent<Animation>().Play ("run");
						a="run";
					}
					else if (!coveredEyes) {
						animObj.GetComponent<Animation>().Play ("idle");
						a="idle";
					
					}
					else {
						animObj.GetComponent<Animation>().Play ("hide");
						a="hide";
					}
					
				}
				else {
					animObj.GetComponent<Animation>().Play ("fall");
					a="fall";
					
				}
				
				
				
				// When standing on a parented pivot, the position is stored relative to that
				// parent, and parentObj is kept so replay can rebuild it.
				PlayerMoment moment = new PlayerMoment();
				moment.position = transform.position;
				moment.lookDirection = animObj.transform.forward;
				moment.coveredEyes = coveredEyes;
				moment.animation = a;
				
				
				moment.animationTime = animObj.GetComponent<Animation>()[moment.animation].time;
				
				if (movingPlatformObj.transform.parent!=null) {
					moment.parentObj = movingPlatformObj.transform.parent.gameObject;
					
					moment.position=movingPlatformObj.transform.localPosition;
				}
				
				moment.time = TimeScript.currentTime;
				
				timeSinceMoment+=TimeScript.currentDelta;
				
				bool addMoment=false;
				
				// A moment is added when the list is empty or the state differs from the last one.
				// While moving, additions are limited to one per 0.2 s, and one more is added when
				// movement stops after a movement add.
				if (moments.Count==0) {
					addMoment=true;
					lastAddWasMovement=false;
				}
				
				if (moments.Count>0) {
					if (!moment.SameAsOther(moments[moments.Count-1])) {
						
						addMoment=true;
						
						lastAddWasMovement=false;
					}
				}
				
				if (moments.Count>0) {
					if (moment.HasMoved(moments[moments.Count-1])&&timeSinceMoment>0.2f) {
						addMoment=true;
						
						lastAddWasMovement=true;
					}
				}
				
				if (moments.Count>0) {
					if (!moment.HasMoved(moments[moments.Count-1])&&lastAddWasMovement) {
						
						addMoment=true;
						
						lastAddWasMovement=false;
					}
				}
				
				if (addMoment) {
					timeSinceMoment=0;
					moments.Add (moment);
				}
				
				
				// After any non-movement add this holds at 100, so the next movement frame passes
				// the 0.2 s gate immediately.
				if (!lastAddWasMovement) {

					timeSinceMoment=100;
				}
				
				// Pickup radius is 0.7 units around crystal.pos.
				if (Vector3.Distance(transform.position,crystal.pos)<0.7f) {
					
					// On a crystal that is not the last, the ID advances, moments pass to History
					// and restart empty, and the time lerp starts through paused with timeLerp
					// set. The joystick is released.
					if (crystal.crystalID<crystal.playerSpawns.Length-1) {
		
						GetComponent<AudioSource>().clip = crystalCollect;
						GetComponent<AudioSource>().Play();

						crystal.crystalID++;
						
						pastFollowObj = history.AddMoments(moments,this.gameObject);
						
						moments=new List<PlayerMoment>();
						
						timeLerpRate = TimeScript.currentTime-TimeScript.zeroTime;
						
						TimeScript.timeLerp=true;
						
						paused=true;
						
						
						joystickFingerID=-1;
					
						joystickDragStart = Vector3.zero;
						dragPoint = Vector3.zero;
						
					}
					else {
					
						// On the last crystal the player faces it horizontally and holds it.
						// Progress keys are saved, and the fade section below then loads the next
						// level.
						won = true;
						paused = true;
					
						lookDir = (crystal.pos - transform.position);
						lookDir.y=0;
						lookDir.Normalize();
						animObj.transform.LookAt(animObj.transform.position+lookDir);
						animObj.GetComponent<Animation>().Play ("crystalhold");
						
						PlayerPrefs.SetInt(nextLevel,1);
						PlayerPrefs.SetString("continueLevel",nextLevel);
						
						PlayerPrefs.SetString(TimeScript.currentLevel+"_done","true");
						
					}
				}
					
			}

			else {
				
				if (rewinding) {
					
				
					// Rewind starts at 2x and gains 0.25x per second held, reaching the cap of 6x
					// after 16 seconds.
					TimeScript.currentTime-=Time.deltaTime*rewindRate;
					TimeScript.currentDelta = -Time.deltaTime*rewindRate;
					
					rewindRate += (Time.deltaTime*0.25f);
					
					if (rewindRate>6) {
						rewindRate=6;
					}
					
					TimeScript.rewindSpeed=rewindRate;
					
					// Time clamps at zeroTime, and holding there accumulates overwind. With no
					// past self, the rewind speed reports 0.
					if (TimeScript.currentTime<TimeScript.zeroTime) {
												
						TimeScript.currentTime = TimeScript.zeroTime;
						TimeScript.currentDelta=0;
						
						overwind+=Time.deltaTime;
						
						
						if (!history.PastSelfExists()) {
							
							TimeScript.rewindSpeed=0;
							
						}
						
						if (!history.PastSelfExists()&&overwind>0.5f) {
							
							overwind=0.5f;
							
						}

						// After more than one second of overwind, the crystal ID steps back, the
						// player becomes the most recent past self and the crystal returns to that
						// ID's spawn.
						if (overwind>1&&history.PastSelfExists()) {
							crystal.crystalID--;
							
							BecomeLastPastSelf();
							
							crystal.pos = crystal.crystalSpawns[crystal.crystalID].transform.position;
							
						}
					}
					
					// Finds the last moment whose time is at or before currentTime, relying on
					// time order. If none qualifies it stays 0, the earliest moment.
					int ind = 0;
					for (int i=0;i<moments.Count;i++) {
						
						if (moments[i].time<=TimeScript.currentTime) {
							ind = i;
						}
						
					}
					
					// A fresh run has no moments until its first frame is recorded; nothing is replayed then.
					if (moments.Count>0) {
						PlayerMoment useMoment = moments[ind];
					
						if (ind<moments.Count-1) {
						
							useMoment = moments[ind].Interpolate(moments[ind+1],TimeScript.currentTime);
						
						}
					
						transform.position = useMoment.position;
						lookDir = useMoment.lookDirection;
						animObj.transform.LookAt(animObj.transform.position+lookDir);
						animObj.GetComponent<Animation>().Play(useMoment.animation);
						// The playback time is set on the clip named by the earlier moment, using
						// the interpolated animation time.
						animObj.GetComponent<Animation>()[moments[ind].animation].time=useMoment.animationTime;
					
						// Parented moments store local positions. The pivot is rebuilt on that
						// parent and the player is placed one unit above it, overriding the raw
						// position assigned above.
						if (moments[ind].parentObj!=null) {
						
							movingPlatformObj.transform.parent = 
								moments[ind].parentObj.transform;
						
							movingPlatformObj.transform.localPosition = useMoment.position;
						
						
							transform.position = movingPlatformObj.transform.position+Vector3.up;
						
							lastPlatformPos = movingPlatformObj.transform.position;
						
						}
						else {
						
						
							movingPlatformObj.transform.parent=null;
							movingPlatformObj.transform.localScale = Vector3.one;
							movingPlatformObj.transform.position = transform.position;
						
							lastPlatformPos = movingPlatformObj.transform.position;
						
						}

						movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
					}

				}
				else {

					// Spotted without rewinding freezes the clips and the clock and prompts a
					// rewind.
					animObj.GetComponent<Animation>()["run"].speed = 0;
					animObj.GetComponent<Animation>()["idle"].speed = 0;
					animObj.GetComponent<Animation>()["hide"].speed = 0;
					
					TimeScript.currentDelta = 0;

					if (TimeScript.mobile) {
						
						messageText.text = "Rewind out of paradoxes";
						
					}
					else {
					
						messageText.text = "Rewind: "+rewindControlString;
						
					}
				}
				
			}
			
			if (!TimeScript.mobile) {
				
				// Sensitivity scales both look axes; an inverted axis turns the other way.
				float lookX = Sinput.GetAxis("Look Horizontal")*mouseSensitivity*(invertX ? -1 : 1);
				float lookY = Sinput.GetAxis("Look Vertical")*mouseSensitivity*(invertY ? -1 : 1);
				
				// An axis preferring delta use counts as a rate, 180 degrees per second at full
				// deflection. Otherwise it counts as a per-frame delta scaled by 0.15.
				if (Sinput.PrefersDeltaUse("Look Vertical")) {
					camAngle.x -= lookY*Time.deltaTime*180;
					
					
					
				}
				else {
					camAngle.x -= lookY*0.15f;
				}
				
				if (Sinput.PrefersDeltaUse("Look Horizontal")) {
					camAngle.y += lookX*Time.deltaTime*180;
					
					
					
				}
				
				else {
					camAngle.y += lookX*0.15f;
				}

			}

			else {
				
				

				// A new touch on the drag plane that is not the joystick, rewind or cover finger
				// claims camFingerID. Each frame the motion since the last point, times 50, is
				// added as degrees, and the start then advances so only the increment applies.
				Vector3 camDragPoint = Vector3.zero;

				if (TimeScript.mobile) {
					
					bool camDrag=true;
					
					for (int i=0;i<Input.touches.Length;i++) {
						
						Ray ray = mainCam.GetComponent<Camera>().ScreenPointToRay(Input.touches[i].position);
					
						if (Input.touches[i].phase==TouchPhase.Ended) {
						
							if (camFingerID==Input.touches[i].fingerId) {
							
								camDrag=true;
							
							}
						
						}

						else if (Input.touches[i].phase==TouchPhase.Began) {
						
							if (camFingerID==-1) {
								
								if (Input.touches[i].fingerId!=joystickFingerID&&Input.touches[i].fingerId!=rewindFinger&&Input.touches[i].fingerId!=coverFinger) {
									
									RaycastHit hit = new RaycastHit();
									if (dragplane.GetComponent<Collider>().Raycast(ray,out hit,99)) {
												
												
										camDrag=false;								
												
										camFingerID = Input.touches[i].fingerId;
											
										
										// Drag points use the joystick's local space, the same
										// frame as the joystick drag.
										camDragStart = joystick.transform.InverseTransformPoint(hit.point);
										camDragPoint = camDragStart;
											
									}
								}
								
							}
						
						}
						else {
							if (camFingerID==Input.touches[i].fingerId) {
							
								camDrag=false;
							
								RaycastHit hit = new RaycastHit();
							
								if (dragplane.GetComponent<Collider>().Raycast(ray,out hit,99)) {

									camDragPoint = joystick.transform.InverseTransformPoint(hit.point);

								
								}

							
							}

						}

					}
					
					if(camDrag) {

						
						camFingerID=-1;
						camDragStart = Vector3.zero;
						camDragPoint = Vector3.zero;
						
						
					}
					
					Vector3 deltaCam = camDragPoint-camDragStart;

					deltaCam *=50;

					camAngle.x -= deltaCam.y;
					camAngle.y += deltaCam.x;

					camDragStart = camDragPoint;
						
					
				}
				
			}
			

			
			if (camAngle.x<-70) {
				
				camAngle.x=-70;
				
			}
			
			if (camAngle.x>87) {
				
				camAngle.x=87;
				
			}
			
			// Delta-preferring zoom input changes zoom by 4 units per second at full deflection.
			// Otherwise the raw axis value is added.
			if (Sinput.PrefersDeltaUse("Zoom")) {
				camZoom+=Sinput.GetAxis("Zoom")*4*Time.deltaTime;
			}
			else {
				camZoom+=Sinput.GetAxis("Zoom");
			}
			
			if (camZoom<1.6f) {camZoom=1.6f;}
			if (camZoom>8.5f) {camZoom=8.5f;} 
			
			if (Sinput.GetButtonDown("Reset Zoom")) {
				camZoom=5;
			}
			
			// The orbit places the camera at the player, rotates it to camAngle and backs off by
			// camZoom.
			mainCam.transform.position = transform.position;
			mainCam.transform.eulerAngles = camAngle;
			mainCam.transform.Translate(0,0,-camZoom);
			
			Random.seed = Mathf.RoundToInt(Time.deltaTime*84726);

			// Shake offsets each axis by up to overwind*0.1, for example 0.05 at overwind 0.5, and
			// is zero when not overwinding.
			mainCam.transform.position+=new Vector3(Random.Range(-overwind,overwind)*0.1f,Random.Range(-overwind,overwind)*0.1f,Random.Range(-overwind,overwind)*0.1f);

			Ray rayCollide = new Ray(transform.position, mainCam.transform.position-transform.position);
			RaycastHit hitCollide = new RaycastHit();
			
			
			float distC = Vector3.Distance(mainCam.transform.position,transform.position);
			
			// A 0.2-radius sphere cast from player to camera. On a hit, the camera sits 0.2 out
			// from the surface along its normal instead of behind it.
			if (Physics.SphereCast(rayCollide.origin,0.2f,rayCollide.direction, out hitCollide,distC)) {
				mainCam.transform.position = hitCollide.point + hitCollide.normal*0.2f;
				
			}
		}
		
		else {
			
			
			TimeScript.rewindSpeed=0;

			// During the time lerp the clock runs backwards while the camera rises at 5 units/s,
			// aims 60% of the way toward pastFollowObj and fades toward white.
			if (TimeScript.timeLerp) {
				

				animObj.GetComponent<Animation>()["run"].speed = 0;
				animObj.GetComponent<Animation>()["idle"].speed = 0;
				animObj.GetComponent<Animation>()["hide"].speed = 0;
				
				TimeScript.currentDelta = Time.deltaTime*timeLerpRate*0.75f;
				TimeScript.currentTime -= TimeScript.currentDelta;
				
				animObj.GetComponent<Animation>().Play ("crystalhold");
				

				Vector3 lookDirLerp = (pastFollowObj.transform.position-transform.position);
				
				mainCam.transform.position+=Time.deltaTime*Vector3.up*5;
				
				
				
				mainCam.transform.LookAt(transform.position+lookDirLerp*0.6f);
				
				
				fadeLerp+=Time.deltaTime*0.75f;
				
				fadeCol.a = fadeLerp;
				fadePlane.GetComponent<Renderer>().enabled=true;
				fadePlane.GetComponent<Renderer>().material.SetColor("_Color",fadeCol);
				// Within 0.02 of zeroTime the lerp ends. The player respawns at the current
				// crystal's spawn, the crystal moves, the follow object is destroyed, play resumes
				// and the pivot is re-placed with an unmasked ground ray.
				if (TimeScript.currentTime<=TimeScript.zeroTime+0.02f) {
					
					fadeLerp=0;
					fadePlane.GetComponent<Renderer>().enabled=false;
					
					TimeScript.currentTime = TimeScript.zeroTime;
					TimeScript.currentDelta=0;
					
					transform.position = crystal.playerSpawns[crystal.crystalID].transform.position;
					lookDir = crystal.playerSpawns[crystal.crystalID].transform.forward;
					animObj.transform.LookAt(animObj.transform.position+lookDir);
					mainCam.transform.LookAt(mainCam.transform.position+lookDir);
					camAngle = mainCam.transform.eulerAngles;
					camAngle.x = 30;
					
					crystal.pos = crystal.crystalSpawns[crystal.crystalID].transform.position;
					
					Destroy(pastFollowObj);
					
		
		paused = false;
		TimeScript.timeLerp = false;
		
		Ray ray = new Ray(transform.position, -Vector3.up);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit, 1.2f)) {
			movingPlatformObj.transform.position = hit.point;
			movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
			
			lastPlatformPos = movingPlatformObj.transform.position;
			
			movingPlatformObj.transform.parent = hit.collider.transform;
			
		}
		else {
			
			movingPlatformObj.transform.parent=null;
			movingPlatformObj.transform.localScale = Vector3.one;
			movingPlatformObj.transform.position = transform.position;
			movingPlatformObj.transform.LookAt(movingPlatformObj.transform.position+lookDir);
			
			lastPlatformPos = movingPlatformObj.transform.position;
			
		}
				}
				
					
				
			}
			
			else if (!won) {

				
				// A menu pause freezes the clips and the clock.
				TimeScript.currentDelta = 0;
				animObj.GetComponent<Animation>()["run"].speed = 0;
				animObj.GetComponent<Animation>()["idle"].speed = 0;
				animObj.GetComponent<Animation>()["hide"].speed = 0;
				
			}
				
			else {

				// After winning, the clock keeps running and the camera orbits at 40 degrees per
				// second, easing pitch to 30 and zoom to 3.
				TimeScript.playing=false;
				TimeScript.currentDelta = Time.deltaTime;
				
				mainCam.transform.position = transform.position;
				
					camAngle.y -= 40*Time.deltaTime;
					camAngle.x -= (camAngle.x-30)*10*Time.deltaTime;
				
				camZoom -= (camZoom-3)*10*Time.deltaTime;
				
				mainCam.transform.eulerAngles = camAngle;
				mainCam.transform.Translate(0,0,-camZoom);
				
				Ray rayCollide = new Ray(transform.position, mainCam.transform.position-transform.position);
				RaycastHit hitCollide = new RaycastHit();
				
				
				float distC = Vector3.Distance(mainCam.transform.position,transform.position);
				
				
				if (Physics.SphereCast(rayCollide.origin,0.24f,rayCollide.direction, out hitCollide,distC)) {
					
					
					
					mainCam.transform.position = hitCollide.point + hitCollide.normal*0.24f;
				
				}


				
				// The crystal eases toward a bob around pos. The offset is (sin(3t)+0.3)*0.3,
				// which ranges from -0.21 to 0.39.
				crystal.transform.position = Vector3.Lerp(crystal.transform.position,crystal.pos+Vector3.up*(Mathf.Sin(Time.time*3)+0.3f)*0.3f,Time.deltaTime*10);
				
				
				
			}
		}
		
		
		
		// Normally alpha falls at 0.5 per second to a floor of -2, and the plane hides below 0, so
		// the starting value of 1 fades in over 2 seconds. After winning it rises, taking 6.6
		// seconds from -2, and passing 1.3 loads the next scene.
		if (!TimeScript.timeLerp) {
			
			if (!won) {
			
				fadeAlpha-=Time.deltaTime*0.5f;
				
				if (fadeAlpha<-2) {
					fadeAlpha=-2;
				}
				
				fadeCol.a = fadeAlpha;
				
			}
			
			else {
				
				fadeAlpha+=Time.deltaTime*0.5f;
				
				if (fadeAlpha>1.3f) {
					
					fadeAlpha=1.3f;
					
					// The Gravity level in demo mode leads to the demoEnd scene instead of
					// nextLevel.
					if (TimeScript.currentLevel=="Gravity"&&TimeScript.demo) {
						TimeScript.currentLevel="demoEnd";
						Application.LoadLevel("demoEnd");
					}
					else {
					
					TimeScript.currentLevel = nextLevel;
					
					Application.LoadLevel (nextLevel);
					}
				}
				
				fadeCol.a = fadeAlpha;
				
			}
			
			
			if (fadeAlpha<0) {
				
				fadePlane.GetComponent<Renderer>().enabled=false;
				
			}
			
			else {
				
				fadePlane.GetComponent<Renderer>().enabled=true;
				fadePlane.GetComponent<Renderer>().material.SetColor("_Color",fadeCol);
				
			}
			
		}

		
		// Runs every frame, paused or not. A layer-8 hit within 1.2 units below the player
		// requires the collider's parent to carry a ButtonScript.
		Ray buttonRay = new Ray(transform.position, -Vector3.up);
		RaycastHit buttonHit = new RaycastHit();
		int buttonMask = 1 << 8;
		if (Physics.Raycast(buttonRay, out buttonHit, 1.2f, buttonMask)) {
			
			buttonHit.transform.parent.GetComponent<ButtonScript>().Press();

		}
		
	}
	/// <summary>
	/// Each call holds time for the next three unpaused frames. Calls are ignored during the
	/// crystal time lerp.
	/// </summary>
	public void Spotted () {
		if (!TimeScript.timeLerp) {
			
			spottedFrames=3;
			
		}
		
	}
	
	/// <summary>
	/// Replaces the timeline with History's popped list and jumps the clock, position and animation
	/// to its final moment. The list must be non-empty.
	/// </summary>
	void BecomeLastPastSelf () {
		
		overwind=0;
		
		
		moments = history.PopPastSelf();
		
		TimeScript.currentTime=moments[moments.Count-1].time;
		
		transform.position=moments[moments.Count-1].position;
		animObj.transform.LookAt(animObj.transform.position+moments[moments.Count-1].lookDirection);
		animObj.GetComponent<Animation>().Play(moments[moments.Count-1].animation);
		animObj.GetComponent<Animation>()[moments[moments.Count-1].animation].time=moments[moments.Count-1].animationTime;
		
		
	}
	
	
	/// <summary>
	/// A value of -1 means no finger holds the joystick. The same convention applies to
	/// camFingerID.
	/// </summary>
	int joystickFingerID=-1;
	
	Vector3 joystickDragStart = Vector3.zero;
	
	int camFingerID=-1;
	
	Vector3 camDragStart = Vector3.zero;
	
	GameObject joystick;
	GameObject dragplane;
	GameObject pausebutton;
	
	GameObject joystickGraphic;
	
	/// <summary>
	/// Records whether the latest added moment was added for movement. This drives the 0.2 s
	/// throttle and the stop-moment rule.
	/// </summary>
	bool lastAddWasMovement=false;
	
	
	GameObject coverEyesbutton;
	GameObject rewindbutton;
	
	int spottedFrames=0;
	
	/// <summary>
	/// Rewind multiplier, ranging from 2 to 6.
	/// </summary>
	float rewindRate=2;
	
	
	/// <summary>
	/// Starting at 1 makes each level open fully faded, then clear.
	/// </summary>
	float fadeAlpha=1;
	
	[HideInInspector]
	public GameObject fadePlane;
	
	/// <summary>
	/// Alpha of the time-lerp fade, reset to 0 when the lerp ends.
	/// </summary>
	float fadeLerp=0;
	
	Color fadeCol=Color.white;
	
	
	float timeSinceMoment=0;
	
	bool won = false;
	
}
