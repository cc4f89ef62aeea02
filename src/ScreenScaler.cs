/*
 * Shrinks the main camera's viewport toward the screen centre by a stored amount. It also enables
 * a black background camera for a few frames so the exposed border is cleared. ScreenSizeChange
 * reads, clamps and saves that amount in PlayerPrefs, and ScreenScalerBGCam counts the frames down
 * and then turns the background camera off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class ScreenScaler
{
	private static Rect screenRect = new Rect(0,0,1,1);
	private static float screenSizeDiff = 0;
	
	private static Camera bgCam;

	public static void ScreenSizeChange (float sizeChange)
	{
		screenSizeDiff = PlayerPrefs.GetFloat("ScreenScale", screenSizeDiff);
		screenSizeDiff += sizeChange;

		if (screenSizeDiff > 0)
			screenSizeDiff = 0;

		if (screenSizeDiff < -.5f)
			screenSizeDiff = -.5f;


		// The viewport stays centred: a value of -0.2 gives a rect at (0.1, 0.1) with size 0.8 by
		// 0.8.
		screenRect = new Rect(-screenSizeDiff * .5f, -screenSizeDiff * .5f, 1 + screenSizeDiff, 1 + screenSizeDiff);


		if (bgCam == null)
		{
			bgCam = new GameObject().AddComponent<Camera>();
			bgCam.gameObject.AddComponent<ScreenScalerBGCam>();

			bgCam.backgroundColor = Color.black;
			bgCam.depth = -1;
			// A culling mask of 0 draws no objects, so this camera only clears to black.
			bgCam.cullingMask = 0;
		}

		bgCam.gameObject.GetComponent<ScreenScalerBGCam>().shutoffFrameCount = 3;


		Camera.main.depth = 1;
		Camera.main.rect = screenRect;

		PlayerPrefs.SetFloat("ScreenScale", screenSizeDiff);
	}
}




public class ScreenScalerBGCam : MonoBehaviour
{
	public int shutoffFrameCount = 3;

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}

	void Update ()
	{
		if (shutoffFrameCount > 0)
		{
			shutoffFrameCount --;
			GetComponent<Camera>().enabled = true;
			return;
		}

		GetComponent<Camera>().enabled = false;
	}
}
