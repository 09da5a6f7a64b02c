// Stand-in for the Unity engine's sound, camera and rendering parts: AudioSource and AudioClip keep
// their state and print what plays; Camera maps world, viewport and screen (orthographic);
// Renderer, Material, Shader, Mesh and Texture are blank placeholders.
using System;

namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Play here only prints a "sound" line and sets isPlaying, which then stays true until
		/// Stop; in Unity, isPlaying turns false once a non-looping clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
			Console.WriteLine(string.Format("sound {0} volume {1:0.##}", clip ? clip.name : "(none)", volume));
		}
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float aspect { get { return (Screen.width * rect.width) / (Screen.height * rect.height); } }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2f * orthographicSize, c.z + v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3((s.x / Screen.width - rect.x) / rect.width, (s.y / Screen.height - rect.y) / rect.height, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((v.x * rect.width + rect.x) * Screen.width, (v.y * rect.height + rect.y) * Screen.height, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
	}

	public class Shader : Object { }
	public class Texture : Object { }
	public class Material : Object
	{
		public Shader shader = new Shader();
	}
	public class Renderer : Component
	{
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class Mesh : Object
	{
		public Vector2[] uv = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
	}
	public class MeshFilter : Component
	{
		public Mesh mesh = new Mesh();
	}
}
