/*
 * Shows a time-distortion overlay whenever TimeScript.currentDelta is zero or negative or
 * TimeScript.timeLerp is set, and hides it otherwise. With newType it turns three camera effects
 * on, with a random RGB split amount and a sine-swept scanline offset each frame; without it, it
 * scrolls the mesh UVs, moving x by currentDelta*0.5 and stepping y by ystep, wrapping y back
 * below 1.
 */
using UnityEngine;

public class OverlayPlaneScript : MonoBehaviour {
	Vector2[] uvs;
	Mesh meshy;
	public float ystep = 0.33f;
	public bool newType;
	public CC_AnalogTV analogTVEffect;
	public CC_FastVignette fastVignetteEffect;
	public CC_RGBSplit rgbsplitEffect;

	// Use this for initialization
	void Start () {

		if (newType) {
			GetComponent<Renderer>().enabled = false;
            rgbsplitEffect = fastVignetteEffect.gameObject.GetComponent<CC_RGBSplit>();

		} else {
			meshy = GetComponent<MeshFilter> ().mesh;

			uvs = meshy.uv;
		}
	}
	
	// Update is called once per frame
	void Update () {


		if (newType) {
			

			if (TimeScript.currentDelta>0&&!TimeScript.timeLerp)
			{
				analogTVEffect.enabled = false;
				fastVignetteEffect.enabled = false;
				rgbsplitEffect.enabled = false;
			}
			else
			{
				analogTVEffect.enabled = true;
				fastVignetteEffect.enabled = true;
				rgbsplitEffect.enabled = true;
				rgbsplitEffect.amount = Random.Range(2f,6f);
				analogTVEffect.scanlinesOffset = Mathf.Sin(Time.time*5f)*5f;
			}

		} else {
			if (TimeScript.currentDelta<=0||TimeScript.timeLerp)
			{
				GetComponent<Renderer>().enabled = true;

				for (int i=0;i<uvs.Length;i++) {
					uvs[i].x+=TimeScript.currentDelta*0.5f;
					uvs[i].y+=ystep;
					
					if (uvs[i].y>1f)
					{
						uvs[i].y-=1f;
					}
					
				}


				meshy.uv = uvs;
			}
			else
			{
				GetComponent<Renderer>().enabled = false;
			}
		}



	}
}
