// Stand-in for the Sinput input library's own rebinding scene: nothing can be rebound here, and
// Cancel leaves it for the first scene of the build, as leaving the library's setup returns to the
// game.
using UnityEngine;

public class SinputRebind : MonoBehaviour
{
	void Update ()
	{
		if (Sinput.GetButtonDown("Cancel"))
		{
			Application.LoadLevel(0);
		}
	}
}
