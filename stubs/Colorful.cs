// Stand-ins for the Colorful image effects (CC_*): a renderer's post-processing, so they only keep
// the values the scripts set; nothing is drawn.
using UnityEngine;

public class CC_AnalogTV : MonoBehaviour
{
	public float scanlinesOffset;
}

public class CC_FastVignette : MonoBehaviour
{
}

public class CC_RGBSplit : MonoBehaviour
{
	public float amount;
}
