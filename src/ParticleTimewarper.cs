using UnityEngine;

public class ParticleTimewarper : MonoBehaviour {
	ParticleSystem particles;

	float lastTime =0f;
	// Use this for initialization
	void Start () {
		particles = GetComponent<ParticleSystem>();
		particles.randomSeed = (uint)Random.Range(0,99999);

	}
	

	// Update is called once per frame
	void LateUpdate () {
	
		// Each frame the particles are cleared and resimulated from zero to currentTime, so they
		// match rewound time in either direction.
		particles.Clear();



		gameObject.SetActive(false);
		gameObject.SetActive(true);
		particles.Simulate(TimeScript.currentTime,true,false);

	}
}
