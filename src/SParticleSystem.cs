/*
 * Draws a looping particle effect whose state is computed directly from a time value rather than
 * simulated step by step, so the same time always gives the same picture. Start seeds Unity's
 * random generator from the object's position, copies the original transform into a helper object,
 * moves this object under the main camera, and then builds per-particle values in Init. Each
 * LateUpdate, ResolveParticlesAtTime turns TimeScript.currentTime into a 0 to 1 life position for
 * each particle, interpolates colour, position, size and rotation, and sends them to the
 * ParticleSystem. The global random seed is saved and restored around Start and around each
 * resolve.
 */
using UnityEngine;


public class SParticleSystem : MonoBehaviour
{
	public bool spherical = true;

	public float particleLife = 2f;
	public int particleCount = 5;

	public float spawnRadius = 0.5f;

	public Vector3 particleStartSpeedA = new Vector3(0.5f, 1, 0.5f);
	public Vector3 particleStartSpeedB = new Vector3(-0.5f, 1, -0.5f);

	public float startSizeA = 1;
	public float startSizeB = 1;

	public float endSizeA = 1;
	public float endSizeB = 1;

	public Gradient colorOverLife = new Gradient();


	Transform helper;

	int baseSeed = 0;

	public bool fastLoop = false;

	public bool planar = false;
	public float randomSpread = 0;

	public Vector3 velocity = Vector3.zero;
	public float startRotRangeA = 0;
	public float startRotRangeB = 359;

	public float particleRotA = 0;
	public float particleRotB = 0;

	SParticle[] sparticles;
	ParticleSystem.Particle[] particles;



	int oldseed;
	void Start ()
	{
		oldseed = Random.seed;
		// The seed depends only on the position, so an effect at the same spot gets the same
		// baseSeed on every run.
		Random.seed = Mathf.RoundToInt((transform.position.x) * 2385 / ( transform.position.y + 123.8f) * (transform.position.z * 5));

		baseSeed = Random.Range(-9348, 8936);

		helper = new GameObject().transform;
		helper.parent = transform.parent;
		helper.position = transform.position;
		helper.rotation = transform.rotation;
		helper.localScale = transform.localScale;

		transform.parent = Camera.main.transform;
		transform.localPosition = Vector3.forward * 4;


		Init ();

		Random.seed = oldseed;
	}

	private void Init ()
	{
		sparticles = new SParticle[particleCount];
		particles = new ParticleSystem.Particle[particleCount];

		
		// Offsets spread the particles evenly over one life: with particleCount 5 they start at 0,
		// 0.2, 0.4, 0.6 and 0.8, each plus up to randomSpread.
		float divisor = 1f / particleCount;

		for (int i=0; i<sparticles.Length; i++)
		{
			sparticles[i] = new SParticle();
			sparticles[i].startOffset = i * divisor + Random.Range(0, randomSpread);

			sparticles[i].startSize = Random.Range(startSizeA, startSizeB);
			sparticles[i].endSize = Random.Range(endSizeA, endSizeB);

			sparticles[i].particleSpeed = new Vector3(Random.Range(particleStartSpeedA.x, particleStartSpeedB.x), Random.Range(particleStartSpeedA.y, particleStartSpeedB.y), Random.Range(particleStartSpeedA.z, particleStartSpeedB.z));

			sparticles[i].startRot = Random.Range(startRotRangeA, startRotRangeB);
			// The rotation rate is multiplied by particleLife, so particleRotA and particleRotB
			// act as rotation per second.
			sparticles[i].endRot = sparticles[i].startRot + Random.Range(particleRotA, particleRotB) * particleLife;

			sparticles[i].startPos = new Vector3(Random.Range(-spawnRadius, spawnRadius), Random.Range(-spawnRadius, spawnRadius), Random.Range(-spawnRadius, spawnRadius));

			// Normalizing and then scaling by a random length keeps start points inside a sphere
			// of spawnRadius instead of the cube picked above.
			if (spherical)
				sparticles[i].startPos = sparticles[i].startPos.normalized * Random.Range(0, spawnRadius);


			if (planar)
				sparticles[i].startPos.y = 0;

			sparticles[i].endPos = sparticles[i].startPos + sparticles[i].particleSpeed * particleLife;

			particles[i] = new ParticleSystem.Particle();
		}
	}

	private void ResolveParticlesAtTime (float t)
	{
		oldseed = Random.seed;

		float lifeCount = t;
		int seed = 0;
		int i = 0;
		int seedprev = 0;
		int seednext = 0;
		// Strips whole lives from t and advances the cycle seed once per life. For example, with t
		// 5.3 and particleLife 2 the loop runs twice and leaves lifeCount at 1.3.
		while (lifeCount > particleLife)
		{
			lifeCount -= particleLife;

			// The step shrinks by 7 each cycle (47, then 40, then 33), giving seeds 47, 87 and
			// 120, and the seed is wrapped back whenever it passes ±5000.
			seed += (47 - i * 7);
			if (seed < -5000)
				seed += 9296;

			if (seed > 5000)
				seed -= 9237;

			i++;

			if (fastLoop == false)
			{
				seednext = seed;
				seednext += (47 - i * 7);

				if (seednext < -5000)
					seednext += 9296;
				
				if (seednext > 5000)
					seednext -= 9237;

				seedprev = seed;

			}
		}

		// Scales the remainder to a fraction of one life: 1.3 / 2 gives 0.65.
		lifeCount *= 1f / particleLife;

		for (int p=0; p<sparticles.Length; p++)
		{
			int psstartseed = seed;
			float lifeTime = lifeCount + sparticles[p].startOffset;

			while (lifeTime < 0)
			{
				lifeTime += 1;
				psstartseed = seedprev;
			}
			// A particle whose offset carries it past 1 wraps into the next cycle and takes that
			// cycle's seed. For example, 0.65 + 0.8 gives 0.45 with seednext.
			while (lifeTime > 1)
			{
				lifeTime -= 1;
				psstartseed = seednext;
			}

			// With fastLoop off, start positions are re-picked from a seed tied to the cycle and
			// the particle index, so each cycle looks different but stays repeatable for a given
			// time. With fastLoop on, the positions from Init repeat every cycle.
			if (fastLoop == false)
			{
				psstartseed += baseSeed;
				Random.seed = psstartseed + p * 17;

				sparticles[p].startPos = new Vector3(Random.Range(-spawnRadius, spawnRadius), Random.Range(-spawnRadius, spawnRadius), Random.Range(-spawnRadius, spawnRadius));

				if (spherical)
					sparticles[p].startPos = sparticles[p].startPos.normalized * Random.Range(0, spawnRadius);

				if (planar)
					sparticles[p].startPos.y = 0;

				sparticles[p].endPos = sparticles[p].startPos + sparticles[p].particleSpeed * particleLife;
			}

			particles[p].color = colorOverLife.Evaluate(lifeTime);

			particles[p].position = Vector3.Lerp(sparticles[p].startPos, sparticles[p].endPos, lifeTime);
			// Positions are mapped through helper, which holds the transform this object had
			// before it was moved under the camera.
			particles[p].position = helper.TransformPoint(particles[p].position);

			particles[p].size = Mathf.Lerp(sparticles[p].startSize, sparticles[p].endSize, lifeTime);
			particles[p].rotation = Mathf.Lerp(sparticles[p].startRot, sparticles[p].endRot, lifeTime);

			particles[p].velocity = velocity;

		}


		// A ParticleSystem component must be on the same object.
		GetComponent<ParticleSystem>().SetParticles(particles, particles.Length);

		Random.seed = oldseed;
	}

	void LateUpdate ()
	{
		// Adding particleLife + 1 keeps t above particleLife whenever currentTime is above -1, so
		// the cycle loop always runs at least once. Because every value comes from the time, the
		// effect follows currentTime in either direction.
		ResolveParticlesAtTime (TimeScript.currentTime + particleLife + 1);
	}

	void OnDestroy ()
	{
		// helper was made in Start and does not go with this object, so it is removed here.
		if (helper != null)
			Destroy (helper.gameObject);
	}
}
