using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the past selves, oldest first.
/// </summary>
public class History : MonoBehaviour
{
	public GameObject pastPlayerPrefab;

	[HideInInspector]
	public List<PastPlayer> pastSelves = new List<PastPlayer>();

	GameObject followObj;

	/// <summary>
	/// Makes a past self that replays the moments, and returns an object that follows it.
	/// </summary>
	public GameObject AddMoments (List<PlayerMoment> moments, GameObject player)
	{
		GameObject pastSelf = Instantiate(pastPlayerPrefab);
		pastSelf.SetActive(true);
		pastSelf.GetComponent<PastPlayer>().InitialisePastPlayer(moments, player);
		pastSelves.Add(pastSelf.GetComponent<PastPlayer>());

		followObj = new GameObject();
		followObj.transform.position = pastSelf.transform.position;
		return followObj;
	}

	public bool PastSelfExists ()
	{
		return pastSelves.Count > 0;
	}

	/// <summary>
	/// Removes the newest past self and returns its recording.
	/// </summary>
	public List<PlayerMoment> PopPastSelf ()
	{
		PastPlayer pastSelf = pastSelves[pastSelves.Count - 1];
		pastSelves.RemoveAt(pastSelves.Count - 1);
		Destroy(pastSelf.gameObject);
		return pastSelf.GetMomentList();
	}

	void Update ()
	{
		if (followObj != null && PastSelfExists())
		{
			followObj.transform.position = pastSelves[pastSelves.Count - 1].transform.position;
		}
	}
}
