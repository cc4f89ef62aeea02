/*
 * Holds one particle's start and end values, which SParticleSystem interpolates across each life
 * cycle.
 */
using UnityEngine;

public class SParticle
{
	public float startOffset;
	public float startRot;
	public float endRot;

	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	public Vector3 particleSpeed;
	public float startSize = 1f;
	public float endSize = 1f;
}
