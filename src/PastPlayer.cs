/*
 * Replays a recorded player as a past copy that can spot the present player. PlayerMoment holds
 * one sample of position, look direction, animation state and the object it was relative to;
 * InitialisePastPlayer copies a list of them, and each Update picks the latest moment reached by
 * TimeScript.currentTime, interpolates toward the next one and poses the copy. While later moments
 * remain it checks distance, facing and line of sight to flag the present player as spotted; on
 * the last moment it switches to a ghost material. It also presses buttons found below it.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlayerMoment {

	public float time;
	public Vector3 position;
	public Vector3 lookDirection;
	public bool coveredEyes;


	public float animationTime;
	public string animation;

	public GameObject parentObj;

	/// <summary>
	/// Compares only coveredEyes and parentObj; position and look direction are compared separately
	/// by HasMoved.
	/// </summary>
	public bool SameAsOther(PlayerMoment otherMoment) {

		bool same = true;

		if (coveredEyes!=otherMoment.coveredEyes)
		{
			same = false;	
		}

		if (parentObj!=otherMoment.parentObj)
		{
			same = false;
		}

		return same;
	}

	public bool HasMoved(PlayerMoment otherMoment) {

		bool moved = false;
		if (position!=otherMoment.position)
		{
			moved = true;	
		}
		if (lookDirection!=otherMoment.lookDirection)
		{
			moved = true;	
		}

		return moved;
	}


	public PlayerMoment Interpolate(PlayerMoment nextMoment,float interTime) {
		PlayerMoment newMoment = new PlayerMoment();


		Vector3 theirPos = nextMoment.position;
		// When the two moments use different parents, the next position is taken to world space
		// through its parent and then into this moment's parent space, so the lerp below blends
		// positions in the same space.
		if (nextMoment.parentObj!=parentObj)
		{
			if (nextMoment.parentObj!=null)
			{
				theirPos = nextMoment.parentObj.transform.TransformPoint(nextMoment.position);
			}
			if (parentObj!=null)
			{
				theirPos = parentObj.transform.InverseTransformPoint(theirPos);
			}

		}

		// lerpTime is the fraction of the way from this moment to the next, e.g. times 2 and 4
		// with interTime 3 give (3-2)/(4-2) = 0.5; the two moment times must differ.
		interTime-=time;
		float lerpTime = 1f/(nextMoment.time-time);
		lerpTime*=interTime;


		newMoment.position = Vector3.Lerp(position,theirPos,lerpTime);
		newMoment.lookDirection = Vector3.Lerp(lookDirection,nextMoment.lookDirection,lerpTime);
		newMoment.coveredEyes = coveredEyes;

		// Animation time blends between the two samples, but if the clip changes it runs on from
		// this moment's time by the elapsed time, e.g. 1.5 + 0.5 = 2.0.
		float animTime = animationTime-(animationTime-nextMoment.animationTime)*lerpTime;
		if (animation!=nextMoment.animation)
		{
			animTime = animationTime+interTime;
		}

		newMoment.animationTime = animTime;
		// The result keeps this moment's clip, eye state and parent; only position, look direction
		// and animation time are blended.
		newMoment.animation = animation;

		newMoment.parentObj = parentObj;
		return newMoment;
	}

}
public class PastPlayer : MonoBehaviour {
	PlayerMoment[] moments;
	public GameObject animObj;

	GameObject presentPlayer;

	public GameObject alertPlane;

	public GameObject matObj;
	public GameObject matObjB;

	public Material roseMat;
	public Material roseMat1;
	public Material roseGhost;

	GameObject movingPlatformObj;

	GameObject mainCam;

	// Use this for initialization
	void Start () {

		mainCam  = GameObject.Find("Main Camera");
		movingPlatformObj = new GameObject();

	}

	/// <summary>
	/// Copies each moment field by field into new objects, so later changes to the caller's
	/// PlayerMoment objects do not reach this replay.
	/// </summary>
	public void InitialisePastPlayer(List<PlayerMoment> addMoments,GameObject player) {
		presentPlayer = player;

		moments = new PlayerMoment[addMoments.Count];
		for (int i=0;i<moments.Length;i++) {
			PlayerMoment newMoment = new PlayerMoment();
			newMoment.time = addMoments[i].time;
			newMoment.position = addMoments[i].position;
			newMoment.lookDirection = addMoments[i].lookDirection;
			newMoment.coveredEyes = addMoments[i].coveredEyes;

			newMoment.animationTime = addMoments[i].animationTime;
			newMoment.animation = addMoments[i].animation;
			newMoment.parentObj = addMoments[i].parentObj;
			moments[i] = newMoment;
		}
	}



	/// <summary>
	/// Returns new copies, so changing the returned list or its moments leaves the replay's own
	/// array unchanged.
	/// </summary>
	public List<PlayerMoment> GetMomentList() {
		List<PlayerMoment> moms = new List<PlayerMoment>();
		for (int i=0;i<moments.Length;i++) {
			PlayerMoment newMoment = new PlayerMoment();
			newMoment.time = moments[i].time;
			newMoment.position = moments[i].position;
			newMoment.lookDirection = moments[i].lookDirection;
			newMoment.coveredEyes = moments[i].coveredEyes;
			
			newMoment.animationTime = moments[i].animationTime;
			newMoment.animation = moments[i].animation;

			newMoment.parentObj = moments[i].parentObj;
			moms.Add(newMoment);
		}
		return moms;
	}
	
	// Update is called once per frame
	void Update () {


		// Takes the last index whose time is at or before currentTime, which with moments in
		// ascending time order is the latest one reached; before the first sample it stays at 0.
		int selectMoment = 0;

		for (int i=0;i<moments.Length;i++) {
			if (moments[i].time<=TimeScript.currentTime)
			{
				selectMoment = i;
			}
		}

		PlayerMoment currentMoment = moments[selectMoment];
		// The final moment is used as it is, since there is nothing after it to interpolate
		// toward.
		if (selectMoment<moments.Length-1)
		{
			currentMoment = moments[selectMoment].Interpolate(moments[selectMoment+1],TimeScript.currentTime);
		}

		transform.position = currentMoment.position;


		animObj.transform.LookAt (animObj.transform.position+currentMoment.lookDirection);

		animObj.GetComponent<Animation>().Play(currentMoment.animation);
		// Sets the time on the selected moment's clip, which is the clip just played because
		// Interpolate keeps this moment's clip.
		animObj.GetComponent<Animation>()[moments[selectMoment].animation].time = currentMoment.animationTime;

		// For platform-relative moments the helper object is parented to the platform, so the
		// stored local position follows the platform; the copy is then placed one unit above that
		// world point.
		if (moments[selectMoment].parentObj!=null)
		{
			movingPlatformObj.transform.parent = moments[selectMoment].parentObj.transform;
			movingPlatformObj.transform.localPosition = currentMoment.position;
			transform.position = movingPlatformObj.transform.position+Vector3.up;
		}
		else
		{
			movingPlatformObj.transform.parent = null;
			movingPlatformObj.transform.localScale = Vector3.one;
		}



		bool spotted = false;
		// Spotting is checked only while later moments remain, so a copy on its final moment never
		// spots the player.
		if (selectMoment<moments.Length-1)
		{
			// Sight check: within 4 units, eyes not covered, a dot product above 0.5 (within 60
			// degrees for a unit look direction), and a ray at 0.6 height whose first hit is the
			// player's collider.
			if (Vector3.Distance(transform.position,presentPlayer.transform.position)<4&&!moments[selectMoment].coveredEyes)
			{
				Vector3 eyeAngle = moments[selectMoment].lookDirection;
				Vector3 toothers = presentPlayer.transform.position-transform.position;
				toothers.Normalize();

				if (Vector3.Dot(eyeAngle,toothers)>0.5f) {


					Ray losRay = new Ray(transform.position+Vector3.up*0.6f,(presentPlayer.transform.position+Vector3.up*0.6f)-(transform.position+Vector3.up*0.6f));
					
					RaycastHit losHit = new RaycastHit();
					float maxDist = Vector3.Distance(presentPlayer.transform.position+Vector3.up*0.6f, transform.position+Vector3.up*0.6f);
					if (Physics.Raycast(losRay,out losHit,maxDist))
					{
						
						if (losHit.collider == presentPlayer.GetComponent<Collider>())
						{
							spotted = true;
						}
					}

				}
			}

			//bodycheck
			if (Vector3.Distance(transform.position,presentPlayer.transform.position)<0.8f ) {
				spotted = true;
			}

		}



		if (selectMoment < moments.Length - 1) {

			matObj.GetComponent<Renderer>().material = roseMat;
			matObjB.GetComponent<Renderer>().material = roseMat1;
		} else {
			matObj.GetComponent<Renderer>().material = roseGhost;
			matObjB.GetComponent<Renderer>().material = roseGhost;

			animObj.GetComponent<Animation>().Play("crystalhold");
		}

		// Spotting is cancelled while TimeScript.timeLerp is set, even when the checks above
		// passed.
		if (spotted && TimeScript.timeLerp)
		{
			spotted = false;
		}

		if (spotted)
		{
			alertPlane.GetComponent<Renderer>().enabled = true;

			// Turns the alert plane to face back along the main camera's yaw.
			alertPlane.transform.eulerAngles = new Vector3(0,mainCam.transform.eulerAngles.y+180f,180);

			presentPlayer.GetComponent<PlayerScript>().Spotted();
		}
		else
		{
			alertPlane.GetComponent<Renderer>().enabled = false;
		}

		Ray buttonRay = new Ray(transform.position,-Vector3.up);
		RaycastHit buttonHit = new RaycastHit();
		// Tests only layer 8, casting 1.2 units straight down; the hit object's parent must carry
		// a ButtonScript.
		int pLayerMask = 1<<8;
		if (Physics.Raycast(buttonRay,out buttonHit,1.2f,pLayerMask))
		{
			
			buttonHit.transform.parent.GetComponent<ButtonScript>().Press();
			
		}

	}
}
