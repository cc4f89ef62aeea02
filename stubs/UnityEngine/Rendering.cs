// Stand-in for the Unity engine's renderer, cameras, text, meshes, particles, animation and
// audio: they keep the state the scripts set; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float depth;
		public Color backgroundColor;
		public int cullingMask = -1;
		public float fieldOfView = 60;

		/// <summary>
		/// The enabled camera on the active object named "Main Camera".
		/// </summary>
		public static Camera main
		{
			get
			{
				GameObject g = GameObject.scene.Find(o => o.name == "Main Camera" && o.activeInHierarchy && o.GetComponent<Camera>() != null && o.GetComponent<Camera>().enabled);
				return g == null ? null : g.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// The ray from the camera through a point of the Screen.width x Screen.height screen.
		/// </summary>
		public Ray ScreenPointToRay (Vector3 position)
		{
			float h = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float w = h * Screen.width / Screen.height;
			Vector3 d = transform.forward + transform.right * ((position.x * 2 / Screen.width - 1) * w) + transform.up * ((position.y * 2 / Screen.height - 1) * h);
			return new Ray(transform.position, d);
		}
	}

	public class Texture2D : Object
	{
	}

	public class Material : Object
	{
		public Texture2D mainTexture;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public void SetColor (string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Renderer : Behaviour
	{
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Mesh : Object
	{
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public Vector3 velocity;
			public float size;
			public float rotation;
			public Color color;
		}

		public uint randomSeed;
		public float time;
		public Particle[] particles = new Particle[0];

		public void Clear ()
		{
			particles = new Particle[0];
		}

		/// <summary>
		/// Runs the system on to t seconds, or from its start when restart is set.
		/// </summary>
		public void Simulate (float t, bool withChildren, bool restart)
		{
			time = restart ? t : time + t;
		}

		public void SetParticles (Particle[] newParticles, int size)
		{
			particles = new Particle[size];
			System.Array.Copy(newParticles, particles, size);
		}
	}

	public class AnimationState
	{
		public float speed = 1;
		public float time;
	}

	/// <summary>
	/// Named clips; the playing one advances by its speed each frame.
	/// </summary>
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name))
				{
					states[name] = new AnimationState();
				}
				return states[name];
			}
		}

		internal override void Cloned ()
		{
			states = new Dictionary<string, AnimationState>();
		}

		public void Play (string name)
		{
			if (playing != name)
			{
				this[name].time = 0;
			}
			playing = name;
		}

		public bool IsPlaying (string name)
		{
			return playing == name;
		}

		void Update ()
		{
			if (playing != null)
			{
				this[playing].time += this[playing].speed * Time.deltaTime;
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}
	}
}
